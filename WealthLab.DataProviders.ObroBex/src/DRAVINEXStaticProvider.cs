namespace WealthLab.DataProviders.ObroBex
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
    using System.Reflection;
	using System.Windows.Forms;

	using WealthLab;
	using DRAVINEX;   

	/// <summary>
	/// Historical bar provider. Bars are not built here directly: the server delivers them one at a
	/// time through the DRAVINEXComStatic callbacks, which add them to _HBars.
	/// </summary>
	internal class DRAVINEXStaticProvider : StaticDataProvider
	{
		#region Class variables

		private DRAVINEXWizardPageStart _pgStart;
		private Bars _HBars;

		// DRAVINEXComClass object
		private DRAVINEXComClass DRAVINEXComStatic = new DRAVINEXComClass();

		// Symbol-> ID, ID-> Symbol spejlet Hashtable
		public System.Collections.Hashtable Symb2ID = new System.Collections.Hashtable();

		private BarDataStore _dataStore;
		
		private IDataUpdateMessage _dataUpdateMsg;

		#endregion

		/// <summary>
		/// Joins the server's answers to the handlers below.
		/// </summary>
		public DRAVINEXStaticProvider()
		{
			DRAVINEXComStatic.OnConnect += new IMQSComEvents_OnConnectEventHandler(DRAVINEXComStatic_OnConnect);
			DRAVINEXComStatic.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(DRAVINEXComStatic_OnSymbID);
			DRAVINEXComStatic.OnHistQuoteAsStr += new IMQSComEvents_OnHistQuoteAsStrEventHandler(DRAVINEXComStatic_OnHistQuoteAsStr);
			DRAVINEXComStatic.OnHistEnd += new IMQSComEvents_OnHistEndEventHandler(DRAVINEXComStatic_OnHistEnd);
		}

		public bool isDRAVINEXRunning = false;
		void CheckDRAVINEX() {
			if(System.Diagnostics.Process.GetProcessesByName("ObroBex").Length > 0) {
				isDRAVINEXRunning = true;
			} else {
				isDRAVINEXRunning = false;
			}
		}
		
		#region Exceptions
		public class DRAVINEXException : ApplicationException 
		{
			public DRAVINEXException() 
				: base()
			{}
			public DRAVINEXException(string message) 
				: base(message) 
			{}
			public DRAVINEXException(string message, Exception inner) 
				: base(message, inner) 
			{}
		}
		#endregion

		#region Conversionfunctions
		/// <summary>
		/// The input is Unix seconds. For example, 86400 becomes 2 Jan 1970 00:00, with
		/// DateTimeKind Unspecified. An out-of-range value makes AddSeconds throw, and that is
		/// rethrown as DRAVINEXException.
		/// </summary>
		System.DateTime conv_Timestamp2Date(long Timestamp)
		{
			// Timestamp is number of seconds since 01.01.1970 00:00:00
			try
			{
				System.DateTime orgTime =  new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
				return orgTime.AddSeconds(Timestamp);
			}
			catch 
			{
				throw new DRAVINEXException("Error in DateTime conversion!");    
			}            
		}
		#endregion

		#region Provider overrides
		public override string Description
		{
			get{return "ObroBex - real time and historical quotes server";}
		}

		public override string FriendlyName
		{
			get{return "ObroBex - Multi Quote Server";}
		}
	    
        /// <summary>
        /// This loads the third manifest resource name. Adding or removing embedded resources
        /// changes which image is loaded. With fewer than three resources it throws. With no stream
        /// it returns a blank 20x20 bitmap.
        /// </summary>
        public override Bitmap Glyph
	        {
            get {
                Assembly resAssembly = Assembly.GetExecutingAssembly();
                string[] names = resAssembly.GetManifestResourceNames();
                System.IO.Stream stream = resAssembly.GetManifestResourceStream(names[2]);
                if( null != stream ) {
                    // The copy has its own pixels, so the stream and the image are released.
                    using (stream)
                    using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                        return new System.Drawing.Bitmap(image);
                }
                return new Bitmap(20, 20);
            }
        }

		public override string URL
		{
			get{return "www.quoteserver.example";}
		}

        public override Bars RequestData( DataSource ds, string symbol,
			DateTime startDate, DateTime endDate, int maxBars, bool includePartialBar )
		{
			// The callback appends rows to whichever instance this field holds, so each request
			// replaces it.
			_HBars = new Bars(symbol,ds.Scale,ds.BarInterval);

			DisplayUpdateMessage( "Historical data request in progress.." );
            DRAVINEXComStatic.ConnectDRAVINEX("Wealthlab 5Hist");
            // When maxBars is 0 the request goes by date range. endDate is overwritten with the
            // current time, so the caller's endDate is ignored.
            if (maxBars==0) { // Request by timestamp
                // Seconds since 1970. For example, 1 Jan 1970 plus one day gives 86400.
                TimeSpan tsStart = startDate - new DateTime(1970, 1, 1, 0, 0, 0);
			    endDate = DateTime.Now; //NOW
			    TimeSpan tsEnd = endDate - new DateTime(1970, 1, 1, 0, 0, 0);
                // The symbol must already be a key in Symb2ID, in upper case. A missing key
                // returns null and ToString throws. An id above 32767 fails Convert.ToInt16.
                DRAVINEXComStatic.GetHistByPeriod(Convert.ToInt16(Symb2ID[symbol].ToString()),Convert.ToInt64(tsStart.TotalSeconds),Convert.ToInt64(tsEnd.TotalSeconds),1);
            }
            else{ // Request by last bars
                DRAVINEXComStatic.GetHistByLast(Convert.ToInt16(Symb2ID[symbol].ToString()),maxBars,1);
            }
			return _HBars;
        }
	
		/// <summary>
		/// The symbol list requested here arrives row by row through DRAVINEXComStatic_OnSymbID.
		/// Each request connects again, so the table is emptied first and filled anew.
		/// </summary>
		void DRAVINEXComStatic_OnConnect(int ClientID)
		{
            Symb2ID.Clear();
            DRAVINEXComStatic.GetSymbID();
        }

		/// <summary>
		/// Each row is "SYMBOL;ID", stored in both directions in one table. A duplicate symbol or
		/// id makes Hashtable.Add throw, which surfaces as DRAVINEXException.
		/// </summary>
		void DRAVINEXComStatic_OnSymbID(string SymbID)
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
		/// After '|' is stripped, fields 2 to 7 are timestamp, open, high, low, close and volume.
		/// Fields 0 and 1 are not read. Volume is parsed as unsigned, so a negative value throws.
		/// Prices are read with '.' as the decimal point, whatever the culture.
		/// </summary>
		void DRAVINEXComStatic_OnHistQuoteAsStr(string HiStr)
		{
			string s = HiStr.Replace("|","");
			string[] SplitArr = s.Split(new char[] { ';' });
			_HBars.Add(conv_Timestamp2Date(Convert.ToInt64(SplitArr[2])),Convert.ToDouble(SplitArr[3],CultureInfo.InvariantCulture),Convert.ToDouble(SplitArr[4],CultureInfo.InvariantCulture),Convert.ToDouble(SplitArr[5],CultureInfo.InvariantCulture),Convert.ToDouble(SplitArr[6],CultureInfo.InvariantCulture),Convert.ToUInt64(SplitArr[7]));
        }

		/// <summary>
		/// This closes the session opened in RequestData. The client name must match the one used
		/// there.
		/// </summary>
		void DRAVINEXComStatic_OnHistEnd(int SymbID)
		{
            DRAVINEXComStatic.DisconnectDRAVINEX("Wealthlab 5Hist");
        }

		public override bool SupportsDynamicUpdate( BarScale scale ) 
		{
			//Returns true if the data provider supports dynamic updating of a data source
			return scale == BarScale.Daily;
		}

		public override void UpdateDataSource( DataSource ds, IDataUpdateMessage dataUpdateMsg )
		{
			base.UpdateDataSource( ds, dataUpdateMsg );
		}

		/// <summary>
		/// DisplayUpdateMessage is a helper routine that passes messages along to the Wizard,
		/// providing it indeed exists. This was made for use within the "Data Sources" window,
		/// which invokes UpdateDataSource without a wizard.
		/// </summary>
		/// <param name="message"></param>
		private void DisplayUpdateMessage( string message )
		{
			if (_dataUpdateMsg != null)
			{
				_dataUpdateMsg.DisplayUpdateMessage( message );
			}
		}
        
		#region WizardPages

        public override DataSource CreateDataSource()
        {
            DataSource ds = new DataSource(this);
            ds.BarInterval = 1;
            ds.Scale = BarScale.Daily;
            return ds;
        }

        public override string SuggestedDataSourceName
        {
            get { return "ObroBex"; }
        }

        /// <summary>
        /// The wizard start page must exist and GetSymbList must have filled its list. Otherwise
        /// _pgStart is null and this throws.
        /// </summary>
        public override void PopulateSymbols(DataSource ds, List<string> symbols)
        {
            symbols.AddRange(_pgStart.DRAVINEXSymbolsList);
        }

        public override UserControl WizardFirstPage()
        {
			if ( _pgStart == null)
			{
				_pgStart = new DRAVINEXWizardPageStart();
			}
			return _pgStart;
		}

        public override UserControl WizardNextPage(UserControl currentPage)
        {
            // Leaving the start page fetches the symbol list and ends the wizard.
            if (currentPage == _pgStart)
            {
                _pgStart.GetSymbList();
                return null;
            }
            return _pgStart;
        }

        public override UserControl WizardPreviousPage(UserControl currentPage)
        {
            if (currentPage == _pgStart)
            {
                // The very first wizard page has no back page.
                return null;
            }
            return _pgStart;
        }
		#endregion
		#endregion

	}
}
