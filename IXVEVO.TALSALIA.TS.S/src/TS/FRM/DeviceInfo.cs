/*
 * A plain record of one device's numeric descriptors (vendor, product, revision, usage, page,
 * input, output and packet size) plus a flag marking it as the current device. Each property reads
 * or writes its backing field directly, with no checks and no other logic.
 */
namespace IXVEVO.TALSALIA.TS.FRM
{
	public class DeviceInfo
	{
		/// <summary>
		/// All fields start at zero, or false for the flag, until set; the ushort properties hold
		/// any value from 0 to 65535 unchanged.
		/// </summary>
		private ushort _vendorId;
		private ushort _productId;
		private ushort _deviceMi;
		private ushort _deviceRev;
		private ushort _deviceUsage;
		private ushort _devicePage;
		private ushort _deviceInput;
		private ushort _deviceOutput;
		/// <summary>
		/// Unlike the other fields this one is a signed int, so any int value, including a negative
		/// one, is stored as given.
		/// </summary>
		private int _devicePacketSize;
		private bool _isCurrentDevice;

		public bool IsCurrentDevice
		{
			get { return _isCurrentDevice; }
			set { _isCurrentDevice = value; }
		}

		public ushort VendorId
		{
			get { return _vendorId; }
			set { _vendorId = value; }
		}

		public ushort ProductId
		{
			get { return _productId; }
			set { _productId = value; }
		}

		public ushort DeviceMi
		{
			get { return _deviceMi; }
			set { _deviceMi = value; }
		}


		public ushort DeviceRev
		{
			get { return _deviceRev; }
			set { _deviceRev = value; }
		}


		public ushort DeviceUsage
		{
			get { return _deviceUsage; }
			set { _deviceUsage = value; }
		}


		public ushort DevicePage
		{
			get { return _devicePage; }
			set { _devicePage = value; }
		}

        public ushort DeviceInput
        {
            get { return _deviceInput; }
            set { _deviceInput = value; }
        }

        public ushort DeviceOutput
        {
            get { return _deviceOutput; }
            set { _deviceOutput = value;  }
        }

		public int DevicePacketSize
		{
            get { return _devicePacketSize; }
            set { _devicePacketSize = value; }
	
		}
	}
}
