/*
 * Reads a configuration list of Device elements into TSDevice entries keyed by Id. The
 * configuration system builds each entry through CreateNewElement and files it under
 * GetElementKey, so the string indexer looks entries up by Id and the int indexer by position.
 */
using System.Configuration;
using IXVEVO.TALSALIA.TS.S;

namespace IXVEVO.TALSALIA.TS.FRM
{
    public class TSDeviceCollection : ConfigurationElementCollection
    {
        public TSDeviceCollection() {
            AddElementName = "Device";                
        }

        public TSDevice this[int index] {
            get {
                return (TSDevice)BaseGet(index);
            }
        }

        public new TSDevice this[string key] {
            get {
                return (TSDevice)BaseGet(key);
            }
        }

        protected override void BaseAdd(ConfigurationElement element)
        {            
            // Passing true asks the base class to throw when the collection already holds the
            // element, rather than keeping it silently.
            BaseAdd(element, true);            
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TSDevice();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TSDevice)element).Id;
        }
    }
}
