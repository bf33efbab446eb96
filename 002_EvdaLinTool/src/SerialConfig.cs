/*
 * Builds form-encoded settings strings for a network serial device and sends them, with save and
 * restart commands, by HTTP POST to pages on the device at a given IP address. ConfigBaudrate and
 * ConfigComplete only build strings; Execute posts such a string unchanged to null.htm. Save and
 * the two restart methods build and post their own bodies. Every sender encodes the body as GBK,
 * turns off keep-alive and caching, and returns true once a response arrives. On any exception it
 * stores the exception text in ExceptionInfo and returns false. The properties only hold values;
 * none of the methods read them.
 */
namespace EvdaLin.Tool
{
    using System;
    using System.IO.Ports;
    using System.Net;

    public class SerialConfig
    {
        /// <summary>
        /// Holds the full text of the most recent failure. A later successful call does not clear
        /// it, so a value here can be older than the last call.
        /// </summary>
        private string _exceptionInfo;
        private IPAddress _IP;
        private int _baudrate;
        private int _changePort;
        private int _databits;
        private Parity _parity;
        private StopBits _stopbits;
        private int _totalPort;

        // GBK, which every post encodes with, comes from the code-page provider on .NET.
        static SerialConfig() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        /// <summary>
        /// Writes the key with port index 1 and then renumbers it to changePort - 1, so changePort
        /// counts from 1. For example, port 3 at 9600 gives "A17_1_9=9600", which becomes
        /// "A17_2_9=9600".
        /// </summary>
        public string ConfigBaudrate(int changePort, int baudrate)
        {
            string str = string.Format("A17_1_9={0}", baudrate.ToString());
            return str.Replace("A17_1_", string.Format("A17_{0}_", (changePort - 1).ToString()));
        }

        public string ConfigComplete(int changePort, int baudrate, int databits, StopBits stopbits, Parity parity)
        {
            // Key suffixes carry baud rate (9), a fixed RS232 mode (8), data bits (0), stop bits
            // (1) and parity (2).
            string format = "A17_1_9={0}&A17_1_8=RS232&A17_1_0={1}&A17_1_1={2}&A17_1_2={3}";
            // Stop bits are sent as the enum's integer, so One gives "1" and OnePointFive gives
            // "3". Parity is sent as the first letter of its name in lower case, so Even gives "e"
            // and None gives "n".
            object[] args = new object[] { baudrate.ToString(), databits.ToString(), ((int) stopbits).ToString(), parity.ToString().Remove(1).ToLower() };
            string str2 = string.Format(format, args);
            // Replace renumbers all five keys at once. For example, changePort 1 turns every
            // "A17_1_" into "A17_0_".
            return str2.Replace("A17_1_", string.Format("A17_{0}_", (changePort - 1).ToString()));
        }

        /// <summary>
        /// Sends post as the body with no escaping, so the caller must pass an already form-encoded
        /// string such as the output of the Config methods.
        /// </summary>
        public bool Execute(IPAddress ip, string post)
        {
            System.Text.Encoding gBK = System.Text.Encoding.GetEncoding("GBK");
            string requestUriString = "http://" + ip.ToString() + "/null.htm";
            string s = post;
            string contentType = "application/x-www-form-urlencoded";
            try
            {
                byte[] bytes;
                HttpWebRequest request = WebRequest.Create(requestUriString) as HttpWebRequest;
                request.Method = "POST";
                request.Accept = "*/*";
                request.KeepAlive = false;
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                bytes = gBK.GetBytes(s);
                request.ContentType = contentType;
                // The length is the GBK byte count, not the character count. The two differ when
                // the body has non-ASCII text, and the length must match the bytes written.
                request.ContentLength = bytes.Length;
                var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                // GetResponse throws a WebException for error status codes, so those also end in
                // the false branch. The body of the response is never read; closing it releases
                // the connection.
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                response.Close();
                return true;
            }
            catch (Exception exception)
            {
                this.ExceptionInfo = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// Every sending method writes this on failure, so check it after a false result.
        /// </summary>
        public string ExceptionInfo
        {
            get
            {
                return this._exceptionInfo;
            }
            set
            {
                this._exceptionInfo = value;
            }
        }

        /// <summary>
        /// Plain storage. The sending methods take the address as a parameter instead of reading
        /// this.
        /// </summary>
        public IPAddress IP
        {
            get
            {
                return this._IP;
            }
            set
            {
                this._IP = value;
            }
        }

        public int Baudrate
        {
            get
            {
                return this._baudrate;
            }
            set
            {
                this._baudrate = value;
            }
        }

        public int ChangePort
        {
            get
            {
                return this._changePort;
            }
            set
            {
                this._changePort = value;
            }
        }

        public int Databits
        {
            get
            {
                return this._databits;
            }
            set
            {
                this._databits = value;
            }
        }

        public Parity Parity
        {
            get
            {
                return this._parity;
            }
            set
            {
                this._parity = value;
            }
        }

        /// <summary>
        /// Posts "kill=" followed by one '1' per port to kill.htm. For example, totalPort 4 gives
        /// "kill=1111", and totalPort 0 gives only "kill=".
        /// </summary>
        public bool RestartAllSerial(IPAddress ip, int totalPort)
        {
            System.Text.Encoding gBK = System.Text.Encoding.GetEncoding("GBK");
            string requestUriString = "http://" + ip.ToString() + "/kill.htm";
            string s = "kill=";
            for (int i = 0; i < totalPort; i++)
            {
                s = s + "1";
            }
            string contentType = "application/x-www-form-urlencoded";
            try
            {
                byte[] bytes;
                HttpWebRequest request = WebRequest.Create(requestUriString) as HttpWebRequest;
                request.Method = "POST";
                request.Accept = "*/*";
                request.KeepAlive = false;
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                bytes = gBK.GetBytes(s);
                request.ContentType = contentType;
                request.ContentLength = bytes.Length;
                var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();

                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                response.Close();
                // 0x1388 is 5000, so the calling thread blocks for five seconds after the response
                // before returning true.
                System.Threading.Thread.Sleep(0x1388);
                return true;
            }
            catch (Exception exception)
            {
                this.ExceptionInfo = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// Builds a mask with one character per port and posts it to null.htm, not kill.htm as
        /// RestartAllSerial does.
        /// </summary>
        public bool RestartSingleSerial(IPAddress ip, int totalPort, int changePort)
        {
            string str;
            System.Text.Encoding gBK = System.Text.Encoding.GetEncoding("GBK");
            string requestUriString = "http://" + ip.ToString() + "/null.htm";
            string s = "kill=";
            for (int i = 0; i < totalPort; i++)
            {
                // Only position changePort - 1 gets '1'. For example, totalPort 4 and changePort 2
                // give "kill=0100". If changePort falls outside 1..totalPort, every position is
                // '0'.
                if (i == (changePort - 1))
                {
                    str = s;
                    s = str + "1";
                    continue;
                }
                str = s;
                s = str + "0";
            }
            string contentType = "application/x-www-form-urlencoded";
            try
            {
                byte[] bytes;
                HttpWebRequest request = WebRequest.Create(requestUriString) as HttpWebRequest;
                request.Method = "POST";
                request.Accept = "*/*";
                request.KeepAlive = false;
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                bytes = gBK.GetBytes(s);
                request.ContentType = contentType;
                request.ContentLength = bytes.Length;
                var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                response.Close();
                // The same five-second block as RestartAllSerial, taken only on success.
                System.Threading.Thread.Sleep(0x1388);
                return true;
            }
            catch (Exception exception)
            {
                this.ExceptionInfo = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// Posts the fixed body "sav=1" to null.htm. Unlike the restart methods, it returns right
        /// after the response with no delay.
        /// </summary>
        public bool Save(IPAddress ip)
        {
            System.Text.Encoding gBK = System.Text.Encoding.GetEncoding("GBK");
            string requestUriString = "http://" + ip.ToString() + "/null.htm";
            string s = "sav=1";
            string contentType = "application/x-www-form-urlencoded";
            try
            {
                byte[] bytes;
                HttpWebRequest request = WebRequest.Create(requestUriString) as HttpWebRequest;
                request.Method = "POST";
                request.Accept = "*/*";
                request.KeepAlive = false;
                request.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore);
                bytes = gBK.GetBytes(s);
                request.ContentType = contentType;
                request.ContentLength = bytes.Length;
                var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                response.Close();
                return true;
            }
            catch (Exception exception)
            {
                this.ExceptionInfo = exception.ToString();
                return false;
            }
        }

        public StopBits Stopbits
        {
            get
            {
                return this._stopbits;
            }
            set
            {
                this._stopbits = value;
            }
        }

        /// <summary>
        /// Only stores a port count. The restart methods take their own totalPort parameter and
        /// ignore this value.
        /// </summary>
        public int TotalPort
        {
            get
            {
                return this._totalPort;
            }
            set
            {
                this._totalPort = value;
            }
        }
    }
}
