namespace WealthLab.DataProviders.ObroBex
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
    using System.Reflection;

    using WealthLab;
	using DRAVINEX;

	/// <summary>
	/// Streaming provider. Quotes arrive through the DRAVINEXCom callbacks and are passed on with
	/// UpdateQuote.
	/// </summary>
	internal class DRAVINEXStrDataProvider : StreamingDataProvider
	{
		#region Class variables
		// DRAVINEXComClass object
		private DRAVINEXComClass DRAVINEXCom = new DRAVINEXComClass();

		private bool isConnected;
		/// <summary>
		/// The same client name is used for ConnectDRAVINEX and DisconnectDRAVINEX.
		/// </summary>
		private string BrandID = "WLClient"; // Connectio String for DRAVINEX

		// Symbol-> ID, ID-> Symbol spejlet Hashtable
		public System.Collections.Hashtable Symb2ID = new System.Collections.Hashtable();

        // Prevclose housekeeping Hashtable
        public System.Collections.Hashtable PrevClose = new System.Collections.Hashtable();
		private Quote RTQuote = new Quote();
        private DRAVINEXStaticProvider _staticProvider;
		#endregion

		/// <summary>
		/// Joins the server's answers to the handlers below.
		/// </summary>
		public DRAVINEXStrDataProvider()
		{
			DRAVINEXCom.OnConnect += new IMQSComEvents_OnConnectEventHandler(DRAVINEXCom_OnConnect);
			DRAVINEXCom.OnDisconnect += new IMQSComEvents_OnDisconnectEventHandler(DRAVINEXCom_OnDisconnect);
			DRAVINEXCom.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(DRAVINEXCom_OnSymbID);
			DRAVINEXCom.OnRTChangeAsStr += new IMQSComEvents_OnRTChangeAsStrEventHandler(DRAVINEXCom_OnRTChangeAsStr);
		}

		#region Checks
        public bool isDRAVINEXRunning = false;
        void CheckDRAVINEX() {
            if(System.Diagnostics.Process.GetProcessesByName("ObroBex").Length > 0) {
                isDRAVINEXRunning = true;
            } else {
                isDRAVINEXRunning = false;
            }
        }
		#endregion

        #region Exceptions
        public class DRAVINEXException : ApplicationException
        {
            public DRAVINEXException()
                : base()
            { }
            public DRAVINEXException(string message)
                : base(message)
            { }
            public DRAVINEXException(string message, Exception inner)
                : base(message, inner)
            { }
        }
        #endregion

        #region Conversionfunctions
        System.DateTime conv_Timestamp2Date(long Timestamp) {
            // Timestamp is number of seconds since 01.01.1970 00:00:00
            try {
                System.DateTime orgTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                return orgTime.AddSeconds(Timestamp);
            }
            catch {
                throw new DRAVINEXException("Error in DateTime conversion!");
            }
        }
        #endregion

		#region Provider overrides
		public override string Description
		{
			get{return "Retrieving real time price data from ObroBex";}
		}

		public override string FriendlyName
        {
            get { return "ObroBex - Multi Quote Server"; }
        }
        public override string URL
		{
			get{return "www.quoteserver.example";}
		}

		public override Bitmap Glyph
		{
            get {
                Assembly resAssembly = Assembly.GetExecutingAssembly();
                string[] names = resAssembly.GetManifestResourceNames();
                System.IO.Stream stream = resAssembly.GetManifestResourceStream(names[2]);
                if (null != stream) {
                    // The copy has its own pixels, so the stream and the image are released.
                    using (stream)
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                        return new System.Drawing.Bitmap(image);
                }
                return new Bitmap(20, 20);
            }
		}

		public override bool IsConnected
		{
			get{return isConnected;}
		}

		void DRAVINEXCom_OnSymbID(string SymbID)
		{
			try{
				string[] SplitArr = SymbID.Split(new char[] { ';' });
				Symb2ID.Add(SplitArr[0].ToUpper(),SplitArr[1]);
				Symb2ID.Add(SplitArr[1],SplitArr[0].ToUpper());
			} catch {
				throw new DRAVINEXException("SymbolID " + SymbID +" could not processed!");
			}
		}

		/// <summary>
		/// Field 0 is the server id wrapped in &lt;SI&gt;. Field 5 is the timestamp, field 9 the
		/// price, and field 10 the volume closed by &lt;/SI&gt;. The id maps back to the symbol
		/// through Symb2ID. RTQuote is one reused instance. The price is read with '.' as the decimal
		/// point, whatever the culture.
		/// </summary>
		void DRAVINEXCom_OnRTChangeAsStr(string RTStr)
		{
            string[] SplitArr = RTStr.Split(new char[] { ';' });
            string symb = SplitArr[0].Replace("<SI>","");
            string vol = SplitArr[10].Replace("</SI>","");
            RTQuote.Symbol = Symb2ID[symb].ToString();
            RTQuote.TimeStamp = conv_Timestamp2Date(Convert.ToInt64(SplitArr[5]));
            RTQuote.Price = Convert.ToDouble(SplitArr[9],CultureInfo.InvariantCulture);
            // Check for Daily bars in Prev Close Hashtable
            if( Convert.ToDouble(PrevClose[RTQuote.Symbol]) != 0) {
                RTQuote.PreviousClose = Convert.ToDouble(PrevClose[RTQuote.Symbol]);
            } else {
                // It's a minutebarsQuote - assume there's always a previusly Close - if not - the new quote becomes the higher
                if(RTQuote.PreviousClose != RTQuote.Price) {
                    RTQuote.PreviousClose = RTQuote.Price;
                }
            }
            // Hashtable.Add throws on an existing key, so the old value is removed first.
            PrevClose.Remove(RTQuote.Symbol);
            PrevClose.Add(RTQuote.Symbol,RTQuote.Price);
            RTQuote.Size = Convert.ToUInt64(vol);
            base.UpdateQuote(RTQuote);
        }

        void DRAVINEXCom_OnDisconnect(bool Connected)
		{
			isConnected = Connected;
		}

		/// <summary>
		/// A ClientID of -1 signals a failed connection. The symbol table is only requested after a
		/// successful one, and then emptied first, as a reconnection delivers the list again.
		/// </summary>
		void DRAVINEXCom_OnConnect(int ClientID)
		{
            if (ClientID == -1) {
                isConnected = false;
                throw new DRAVINEXException("Could not connect to ObroBex!");
			} else {
                isConnected = true;
				Symb2ID.Clear();
				DRAVINEXCom.GetSymbID();
			}
		}

        public override void ConnectStreaming(IConnectionStatus connStatus) {
            if (!isConnected) {
                base.ConnectStreaming(connStatus);
                DRAVINEXCom.ConnectDRAVINEX(BrandID);
                base.ConnectionStatus.Connect();
                base.ConnectionStatus.StatusUpdate(ConnStatus.OK, 0, "Streaming OK");
            }
        }

		public override void DisconnectStreaming()
		{
            if (isConnected) {
                DRAVINEXCom.DisconnectDRAVINEX(BrandID);
                base.DisconnectStreaming();
                base.ConnectionStatus.StatusUpdate(ConnStatus.OK, 0, "No Streaming");
            }
		}

		/// <summary>
		/// This needs a live connection, a non-empty symbol, and the symbol present in Symb2ID.
		/// Symb2ID is filled after connect. Any failure here becomes DRAVINEXException.
		/// </summary>
		protected override void Subscribe(string symbol)
		{  
            short ID;
			if ((isConnected) && (symbol != ""))
			{
				try
				{
					ID = Convert.ToInt16(Symb2ID[symbol].ToString());
					if (!PrevClose.ContainsKey(symbol))
					{
						// Seeding 0 makes the first quote use its own price as previous close.
						PrevClose.Add(symbol,0); 
					}
					// Advice is done with speed 100 to ensure the one dailybar per minute is caught
					DRAVINEXCom.AdviseRT(ID,true,100);
				}
				catch 
				{
					throw new DRAVINEXException("Error in Subscribe " + symbol);    
				}
			}
		}

		/// <summary>
		/// No connection check here. Removing PrevClose means a later subscribe starts from a fresh
		/// seed.
		/// </summary>
		protected override void UnSubscribe(string symbol)
		{
			try
			{
				if (symbol != "") 
				{
					if (PrevClose.ContainsKey(symbol))
					{
						PrevClose.Remove(symbol);
					}
					if (Symb2ID.ContainsKey(symbol))
					{
						DRAVINEXCom.AdviseRT(Convert.ToInt16(Symb2ID[symbol].ToString()),false,100);
					}
						
				}
			}
			catch 
			{
				throw new DRAVINEXException("Error in UnSubscribe " + symbol);    
			}
		}
        /// <summary>
        /// Created once on first use and initialized with this provider's DataHost.
        /// </summary>
        public override StaticDataProvider GetStaticProvider() {
            if (_staticProvider == null) {
                _staticProvider = new DRAVINEXStaticProvider();
                _staticProvider.Initialize(DataHost);
            }
            return _staticProvider;
        }
		#endregion
	}	
}
