/*
 * Reads a configuration list of TSDevice entries, one per element named Device, keyed by Id so
 * each can be fetched by position or Id.
 */
using System.Configuration;

namespace IXVEVO.TALSALIA.TS.S
{
    public class TSDeviceCollection : ConfigurationElementCollection
    {
        public TSDeviceCollection()
        {
            AddElementName = "Device";
        }
        public TSDevice this[int index]
        {
            get
            {
                return (TSDevice)BaseGet(index);
            }
        }
        public TSDevice this[string key]
        {
            get
            {
                return (TSDevice)BaseGet(key);
            }
        }

        /// <summary>
        /// Passes true as throwIfExists, so a second entry reusing an Id raises an error instead of
        /// being ignored.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element)
        {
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
