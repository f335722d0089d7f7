namespace MyApp.Models
{
    /// <summary>
    /// One matrix cell: its column, row, value and position in the table.
    /// </summary>
    public class DataPoint3D
    {
        public DataPoint3D(int x, int y, double z, int index)
        {
            X = x;
            Y = y;
            Z = z;
            Index = index;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public double Z { get; set; }
        public int Index { get; set; }
    }
}
