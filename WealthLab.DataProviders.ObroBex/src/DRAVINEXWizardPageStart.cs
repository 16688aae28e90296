/*
 * Fills a checked list with symbol names that the DRAVINEX COM server sends and collects the
 * user's checked names. The connection is confirmed through OnConnect, which asks for symbol IDs.
 * Each OnSymbID row adds one name until an END row disconnects. DRAVINEXSymbolsList stays null
 * until GetSymbList runs, so call that after the user has made their checks.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using DRAVINEX;


namespace WealthLab.DataProviders.ObroBex
{
    partial class DRAVINEXWizardPageStart : UserControl
    {
        /// <summary>
        /// Replaced with a new list on each GetSymbList call, not appended to.
        /// </summary>
        public List<String> DRAVINEXSymbolsList;

        /// <summary>
        /// Builds the controls, then connects as "WL5-Symbols": the server's symbol rows fill the
        /// list, and its END row closes that connection again.
        /// </summary>
        public DRAVINEXWizardPageStart()
        {
            InitializeComponent();
            DRAVINEXCom = new DRAVINEXComClass();
            DRAVINEXCom.OnConnect += new IMQSComEvents_OnConnectEventHandler(DRAVINEXCom_OnConnect);
            DRAVINEXCom.OnSymbID += new IMQSComEvents_OnSymbIDEventHandler(DRAVINEXCom_OnSymbID);
            DRAVINEXCom.ConnectDRAVINEX("WL5-Symbols");
        }

        public void GetSymbList()
        {
            DRAVINEXSymbolsList = new List<String>();
            for (int i = 0; i < cbxSymbols.Items.Count; i++)
            {
                if (cbxSymbols.GetItemChecked(i)==true)
                    DRAVINEXSymbolsList.Add(cbxSymbols.Items[i].ToString());
            }
        }

        // DRAVINEX event methods
        private void DRAVINEXCom_OnSymbID(string SymbID)
        {
            try
            {
                // Only the first semicolon-separated field is used, so "abc;x;y" lists as "ABC".
                string[] strSplit = SymbID.Split(';');

                // The field is uppercased before comparing, so "end" or "End" also ends the
                // listing.
                if (strSplit[0].ToUpper() == "END")
                {
                    DRAVINEXCom.DisconnectDRAVINEX("WL5-Symbols");
                }
                else
                {
                    cbxSymbols.Items.Add(strSplit[0].ToUpper());                    
                }
            }
            catch
            {
                // Any failure while handling a row is reported as this exception, naming the raw
                // row.
                throw new DRAVINEXException("SymbolID " + SymbID + " could not processed!");
            }
        }

        private void DRAVINEXCom_OnConnect(int ClientID)
        {
            // Symbols are requested once the server reports the connection.
            DRAVINEXCom.GetSymbID();
        }

        // exception class
        public class DRAVINEXException : ApplicationException
        {
            public DRAVINEXException()
            {
            }

            public DRAVINEXException(string message) : base(message)
            {
            }

            public DRAVINEXException(string message, Exception inner) : base(message, inner)
            {
            }
        }
    }
}
