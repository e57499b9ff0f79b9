/*
 * Reads a configuration list of TSSetting entries, one per element named Settings, keyed by Id and
 * readable by position or Id.
 */
using System.Configuration;

namespace IXVEVO.TALSALIA.TS.S
{
    public class TSSettingCollection : ConfigurationElementCollection
    {
        public TSSettingCollection()
        {
            AddElementName = "Settings";
        }
        
        public TSSetting this[int index]
        {
            get
            {
                return (TSSetting)BaseGet(index);
            }
        }
        /// <summary>
        /// A key matching no entry's Id gives null here, not an exception.
        /// </summary>
        public TSSetting this[string key]
        {
            get
            {
                return (TSSetting)BaseGet(key);
            }
        }

        /// <summary>
        /// With throwIfExists set to true, a repeated Id is an error rather than a silent skip.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element)
        {
            BaseAdd(element, true);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new TSSetting();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((TSSetting)element).Id;
        }
    }
}
