namespace MyApp.Views.Graphs
{
    // Constants.TuningMode, which CruiseTimingGraphPage's tune handlers name and no file holds: the
    // tuningModePicker indexes the other graph pages switch on.
    static class Constants
    {
        public enum TuningMode { OnePoint, AllPoints, PointsLeft, PointsRight, FlatOut }
    }
}
