/*
 * Top-level shape for OSD JSON: GUI version, hardware type and a list of OSD items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalteNo.Model
{
    class JsonWrapper
    {
        public string GUIVersion { get; set; }
        public string HardwareType { get; set; }
        public List<OSDInformation> informations { get; set; }
    }
}
