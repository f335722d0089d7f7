namespace MyApp.Models
{
    // The values SensorsPage writes for a sensor's mode ([230, offset, 0/1/2]).
    public enum SensorUIType { NotUsed, ActiveUsed, ActiveUsedShowGraph }
    public enum TriggerUITypes { NotUsed, TriggerUsedActiveLow, TriggerUsedActiveHigh }
    public enum TriggerUITypesCam { NotUsed, TriggerUsedActiveLow, TriggerUsedActiveHigh }
}
