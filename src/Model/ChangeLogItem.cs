/*
 * One change-log entry, holding its id, version and change text.
 */
namespace DalteNo.Model
{
    public class ChangeLogItem
    {
        public string id { get; set; }
        public string version { get; set; }
        public string change { get; set; }
    }
}
