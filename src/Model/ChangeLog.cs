/*
 * Data shape for a change log: a version and its list of entries.
 */
using System.Collections.Generic;

namespace DalteNo.Model
{
    public class ChangeLog
    {
        public string version { get; set; }
        public List<ChangeLogItem> logs { get; set; }
    }
}
