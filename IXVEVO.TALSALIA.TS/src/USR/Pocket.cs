/*
 * Holds one device setting's values, keyed by PropertyId: limits, requested, current, default and
 * OEM value, plus an extra slot. ClientIPCImpl replaces its cached Pocket for that id whenever a
 * RESP.DATA response arrives. SetPocket changes only RequestValue before sending the whole Pocket
 * back under SETVALUE. Equals, CopyFrom and SetModified work on every field except ExtraValue,
 * which SetModified uses as a 0/1 match flag.
 */
using System;
using System.Text;
using IXVEVO.TALSALIA.TS.CMN;

namespace IXVEVO.TALSALIA.TS.USR
{
    [Serializable]
    public class Pocket
    {
        private byte propertyId;

        public byte PropertyId
        {
            get { return propertyId; }
            set { propertyId = value; }
        }

        private UInt16 minimumValue;

        public UInt16 MinimumValue
        {
            get { return minimumValue; }
            set { minimumValue = value; }
        }

        private UInt16 maximumValue;

        public UInt16 MaximumValue
        {
            get { return maximumValue; }
            set { maximumValue = value; }
        }

        private UInt16 requestValue;

        public UInt16 RequestValue
        {
            get { return requestValue; }
            set { requestValue = value; }
        }

        private UInt16 currentValue;

        public UInt16 CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        private UInt16 defaultValue;

        public UInt16 DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        private UInt16 oemValue;

        public UInt16 OemValue
        {
            get { return oemValue; }
            set { oemValue = value; }
        }

        private UInt16 extraValue;

        public UInt16 ExtraValue
        {
            get { return extraValue; }
            set { extraValue = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();            

            // Only the requested and current values are shown, each left-aligned in eight
            // characters: values 5 and 3 give " req=5" and seven spaces, then " cur=3" and seven
            // spaces.
            sb.AppendFormat(" req={0,-8}", this.RequestValue);
            sb.AppendFormat(" cur={0,-8}", this.CurrentValue);

            return sb.ToString();
        }

        /// <summary>
        /// This is an overload, not an override of Object.Equals, so Hashtable lookups and other
        /// object comparisons don't use it; ExtraValue is left out of the comparison.
        /// </summary>
        public bool Equals(Pocket pkt)
        {
            if (pkt.propertyId == this.propertyId &&
                pkt.MinimumValue == this.MinimumValue &&
                pkt.MaximumValue == this.MaximumValue &&
                pkt.CurrentValue == this.CurrentValue &&
                pkt.RequestValue == this.RequestValue &&
                pkt.DefaultValue == this.DefaultValue &&
                pkt.OemValue == this.OemValue)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns false and leaves this Pocket unchanged when pkt is null; ExtraValue is not
        /// copied.
        /// </summary>
        public bool CopyFrom(Pocket pkt)
        {
            if (pkt == null)
            {
                return false;
            }

            this.propertyId   = pkt.propertyId;
            this.MinimumValue = pkt.MinimumValue;
            this.MaximumValue = pkt.MaximumValue;
            this.CurrentValue = pkt.CurrentValue;
            this.RequestValue = pkt.RequestValue;
            this.DefaultValue = pkt.DefaultValue;
            this.OemValue     = pkt.OemValue;

            return true;
        }

        /// <summary>
        /// Writes the result into the argument, not into this Pocket. With matching ids,
        /// pkt.ExtraValue becomes 1 when every other field equals this one's and 0 otherwise; with
        /// different ids nothing changes and the method returns false.
        /// </summary>
        public bool SetModified(Pocket pkt)
        {
            if (pkt.propertyId == this.propertyId)
            {
                pkt.ExtraValue    = ((this.Equals(pkt)) ? (UInt16)0x1 : (UInt16)0x0);                
                return true;
            }

            return false;
        }

        private static Pocket Empty = new Pocket();
      
    }
}
