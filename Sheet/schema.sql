-- The table that SpecialActionsPage's Backup writes: one row per save file, keyed by the file's name.
CREATE TABLE IF NOT EXISTS sauvegardes (
    NomFichier VARCHAR(255) NOT NULL PRIMARY KEY,
    NbLigne INT NOT NULL,
    NbCol INT NOT NULL,
    Mesures LONGTEXT NOT NULL,
    Commentaires TEXT,
    Sources VARCHAR(255),
    DateMesures DATETIME
) DEFAULT CHARSET = utf8mb4;
