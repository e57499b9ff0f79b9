/*
 * Gathers Settings elements from configuration into TSSetting entries keyed by Id, so the string
 * indexer finds a setting by its Id and the int indexer by position.
 */
using System.Configuration;
using IXVEVO.TALSALIA.TS.S;
namespace IXVEVO.TALSALIA.TS.FRM
{    
public class TSSettingCollection : ConfigurationElementCollection
{
public TSSettingCollection() {
    // Child elements named Settings, instead of the default add, are read as entries.
    AddElementName = "Settings";
}

public TSSetting this[int index] {
    get {
        return (TSSetting)BaseGet(index);
        }
    }

public new TSSetting this[string key] {
    get {
        return (TSSetting)BaseGet(key);
        }
    }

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
