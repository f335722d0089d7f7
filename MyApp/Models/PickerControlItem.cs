/*
 * Pairs a short ID with a description for one selectable item, built empty or from both values;
 * virtual properties let subclasses override them.
 */
namespace MyApp.Models
{
    public class PickerControlItem
    {
        public PickerControlItem()
        {

        }

        public PickerControlItem(short id, string description)
        {
            ID = id;
            Description = description;
        }

        public virtual short ID { get; set; }
        public virtual string Description { get; set; }
    }
}
