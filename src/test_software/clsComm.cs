/*
 * Drives one serial port, ComPort, for talking to a device with text commands ending in CRLF. The
 * constructor lists the system ports in PortsAvailable. OpenPort then opens one of them, either at
 * a given rate or by trying a list of rates. It sends a bare CRLF and then a command, and accepts
 * the rate when the reply holds "SYNTAX ERROR", "ERROR:" or, in the probe, "OK". After a
 * successful open, SendCommand and ReceiveData exchange text by polling, calling
 * Application.DoEvents while they wait. Because of that they block the calling Windows Forms
 * thread while letting its events run in between. AutoReception can instead hand incoming data to
 * ReceiverHandler; ClosePort or Dispose release the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace test_software
{
    /// <summary>
    /// This class deals with all the connection stuff with the external devices
    /// </summary>
    class clsComm : IDisposable
    {
        /// <summary>
        /// Result of one ReceiveData call.
        /// </summary>
        public struct sCommResponse
        {
            /// <summary>
            /// Milliseconds since the last chunk of data arrived (or since the wait began, if
            /// nothing came) at the moment the wait ended.
            /// </summary>
            public Int32 Elapsed;
            /// <summary>
            /// True when the received text holds "ERROR:" or "SYNTAX ERROR" together with a CRLF,
            /// which also ends the wait early.
            /// </summary>
            public Boolean SyntaxError;
            public String Response;
        }

        /// <summary>
        /// Name is the system port name passed to SerialPort, CName is a display label, and
        /// OpenPort refuses an entry whose Opened is true.
        /// </summary>
        public struct sPortInfo
        {
            public string Name;
            public string CName;
            public bool Opened;
        }

        // Port
        public bool isHub;
        /// <summary>
        /// Rate of the last successful OpenPort.
        /// </summary>
        public Int32 Baudrate;

        // Ports
        public List<sPortInfo> PortsAvailable = new List<sPortInfo>();
        public String PortsAvailableTxt = "";
        /// <summary>
        /// The single port every method works on; opening replaces this reference.
        /// </summary>
        private SerialPort ComPort;

        // Internal Variables
        private bool AutoRX;
        public delegate void F_DataReceivedHandler(Object sender, System.IO.Ports.SerialDataReceivedEventArgs e);
        /// <summary>
        /// Must be set before AutoReception is turned on, since that property wraps this delegate.
        /// </summary>
        public F_DataReceivedHandler ReceiverHandler;

        public clsComm()
        {
            // Scan for COM Ports in the system
            UpdatePortsList();
        }

        /// <summary>
        /// Update the ports available for connect. Do not close ports... it will work but the port will be disabled 
        /// from using it from now on
        /// </summary>
        public void UpdatePortsList()
        {
            string[] PortNames = System.IO.Ports.SerialPort.GetPortNames();
            Int32 i;

            List<string> ttyPorts = new List<string>();

            // The list is rebuilt from scratch, so all Opened flags start false again.
            PortsAvailable.Clear();
            for (i = 0; i < PortNames.Length; i++)
            {
                if (ttyPorts.Contains(PortNames[i]))
                    continue;

                sPortInfo tempPort = new sPortInfo();
                // Names containing "tty" are kept as they are for both fields; any other name gets
                // a "COM n" label built from its first run of digits.
                if (PortNames[i].IndexOf("tty") != -1)
                {
                    tempPort.CName = tempPort.Name = PortNames[i];
                }
                else
                {
                    // Example: "COM3" gives "3" and the label "COM 3", and "COM03" gives "COM 3"
                    // too. A name with no digits makes ParseNumeric return "", and Convert.ToInt32
                    // then throws a FormatException, which escapes to the constructor.
                    Int32 portNo = Convert.ToInt32(ParseNumeric(PortNames[i]));
                    tempPort.CName = "COM " + portNo.ToString();
                    tempPort.Name = PortNames[i];
                }
                PortsAvailable.Add(tempPort);
            }
        }

        /// <summary>
        /// Get the port ID by the Port Name
        /// </summary>
        public int GetPortIDByName(string Name)
        {
            // Exact, case-sensitive comparison against Name, not CName; the first match wins, and
            // -1 means not found.
            for (int i = 0; i < PortsAvailable.Count; i++)
            {
                if (PortsAvailable[i].Name == Name)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Close Port
        /// </summary>
        public void ClosePort()
        {
            try
            {
                if (ComPort != null)
                {
                    if (ComPort.IsOpen) // Verify whether it is opened
                    {
                        try
                        {
                            ComPort.DiscardInBuffer();
                        }
                        catch { }

                        try
                        {
                            ComPort.DiscardOutBuffer();
                        }
                        catch { }

                        ComPort.Close();
                        // Busy-waits for the port to report closed, pumping messages meanwhile, so
                        // UI event handlers can run inside this call.
                        while (ComPort.IsOpen)
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }
                        ComPort.Dispose();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tries to Open Port, if baudrate is 0, it will try to find the correct baudrate
        /// </summary>
        public bool OpenPort(int PortIndex, ref int Baudrate)
        {
            // Rates are probed in this order, and the first one that gets an accepted reply is
            // kept.
            int[] BaudrateList = { 57600, 460800, 115200, 38400, 9600, 230400, 19200, 921600 };

            // Per-rate character counts used as the length to wait for after the bare CRLF, and as
            // the multiplier for its timeout. A rate not listed uses 25, and any value below 16 is
            // raised to 16 by the Math.Max calls.
            Dictionary<Int32, Int32> TimesAverage = new Dictionary<Int32, int> {
                { 57600, 28 },
                { 460800, 100 },
                { 115200, 58 },
                { 38400, 20 },
                { 9600, 5 },
                { 230400, 100 },
                { 19200, 10 },
                { 921600, 100 },
            };

            // PortIndex must be a valid index, because these reads are outside any try and throw
            // otherwise. An entry marked Opened, or one with an empty name, returns false without
            // touching ComPort.
            if (PortsAvailable[PortIndex].Opened)
                return false;

            if (PortsAvailable[PortIndex].Name == "")
                return false;

            Int32 BaudratesIndex;
            sCommResponse Resp, Resp2;
            double Time1BChar;

            // If baudrate is not 0, we try to open the port normaly. Otherwise try to automatically detect the speed
            if (Baudrate == 0)
            {
                ComPort = new SerialPort(PortsAvailable[PortIndex].Name);

                try
                {
                    // An infinite read timeout is not a hang risk here, because every read happens
                    // only after BytesToRead shows data.
                    ComPort.ReadTimeout = -1; // According to MSDN, -1 seems better for my purpose, which is to read the buffer whatever
                    ComPort.WriteTimeout = 150;
                    ComPort.Parity = System.IO.Ports.Parity.None;
                    ComPort.DataBits = 8;
                    ComPort.Handshake = System.IO.Ports.Handshake.None;
                    ComPort.StopBits = StopBits.One;

                    ComPort.Open();
                    while (!ComPort.IsOpen)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(15);
                    }

                    try { ComPort.DiscardInBuffer(); } catch { }
                    try { ComPort.DiscardOutBuffer(); } catch { }

                    for (BaudratesIndex = 0; BaudratesIndex < BaudrateList.Length; BaudratesIndex++)
                    {
                        try
                        {
                            // Rates the driver rejects are skipped.
                            ComPort.BaudRate = BaudrateList[BaudratesIndex];
                        }
                        catch { continue; }
                        Thread.Sleep(10);

                        // Milliseconds per character, taking 12 bit times per character: 1.25 ms
                        // at 9600 and about 0.104 ms at 115200.
                        Time1BChar = (12d / Convert.ToDouble(BaudrateList[BaudratesIndex])) * 1000d;
                        // A bare CRLF prompts the device for any reply.
                        SendCommand("\r\n");
                        int avgTime = Math.Max(16, (TimesAverage.ContainsKey(BaudrateList[BaudratesIndex])) ? TimesAverage[BaudrateList[BaudratesIndex]] : 25);
                        // At 9600 the average time is max(16,5)=16 and the timeout is max(16,
                        // ceil(16×1.25)=20), which is 20 ms. At 115200 it is 58 and ceil(6.04)=7,
                        // raised to 16 ms.
                        int timeout = Math.Max(16, Convert.ToInt32(Math.Ceiling(avgTime * Time1BChar)));
                        Resp = ReceiveData(timeout, avgTime, "", false);
                        if (Resp.Response.Length > 0)
                        {
                            // Drains the rest in 50-character reads, each allowed 50
                            // character-times of silence (63 ms at 9600), until a read returns
                            // nothing.
                            timeout = Convert.ToInt32(Math.Ceiling(50 * Time1BChar));
                            do
                            {
                                Resp2 = ReceiveData(timeout, 50, "", false);
                                Resp.Response += Resp2.Response;
                            } while (Resp2.Response.Length > 0);
                        }

                        if (Resp.Response.IndexOf("SYNTAX ERROR") != -1 || Resp.Response.IndexOf("ERROR:") != -1)
                        { // It seems there's a PI here! Let's just return true
                            // Reads until a \x04 character or about 24 bit times ×1.1 plus 20 ms
                            // pass; at 9600 this is ceil(2.75)+20 = 23 ms. The text is discarded
                            // and only clears the line.
                            timeout = Convert.ToInt32(Math.Ceiling(24 / Convert.ToSingle(BaudrateList[BaudratesIndex]) * 1000f * 1.1f)) + 20;
                            Resp = ReceiveData(timeout, 0, "\x04", false);

                            // Sets both the field and the caller's ref argument, and returns with
                            // the port left open at this rate.
                            this.Baudrate = Baudrate = BaudrateList[BaudratesIndex];
                            return true;
                        }


                        // Second probe: BUSFREE, read up to CRLF within 192 bit times ×1.1 plus 20
                        // ms, which is 22 ms at 115200.
                        if (SendCommand("BUSFREE") == true)
                        {
                            timeout = Convert.ToInt32(Math.Ceiling(192 / Convert.ToSingle(BaudrateList[BaudratesIndex]) * 1000f * 1.1f)) + 20;
                            Resp = ReceiveData(timeout, 0, "\r\n", false);

                            // The reply must be at least 4 characters, must not contain the sent
                            // text "BUSFREE", and must contain OK or an error marker.
                            if (Resp.Response.Length >= 4 && !Resp.Response.Contains("BUSFREE"))
                            {
                                if (Resp.Response.Contains("OK")
                                    || Resp.Response.Contains("SYNTAX ERROR")
                                    || Resp.Response.Contains("ERROR:"))
                                { // It seems there's a PI here! Let's just return true
                                    timeout = Convert.ToInt32(Math.Ceiling(24 / Convert.ToSingle(BaudrateList[BaudratesIndex]) * 1000f * 1.1f)) + 20;
                                    Resp = ReceiveData(timeout, 0, "\x04", false);

                                    this.Baudrate = Baudrate = BaudrateList[BaudratesIndex];
                                    return true;
                                }
                            }
                        }

                        // Clears leftovers so they cannot be read as the reply to the next rate's
                        // probe.
                        try { ComPort.DiscardInBuffer(); } catch { }
                        try { ComPort.DiscardOutBuffer(); } catch { }
                    }
                }
                catch { }
            }
            else
            {
                // open port with the given baudrate
                try
                {
                    // A failing constructor returns false here without replacing ComPort.
                    ComPort = new SerialPort(PortsAvailable[PortIndex].Name, Baudrate, Parity.None, 8, StopBits.One);
                }
                catch
                {
                    return false;
                }

                try
                {
                    // Character time for the given rate, computed as in the probing branch.
                    Time1BChar = (12d / Convert.ToDouble(Baudrate)) * 1000d;

                    ComPort.ReadTimeout = -1; // According to MSDN, -1 seems better for my purpose, which is to read the buffer whatever
                    ComPort.WriteTimeout = 150;
                    ComPort.Handshake = Handshake.None;

                    // Open port with that baudrate
                    ComPort.Open();
                    while (!ComPort.IsOpen)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(15);
                    }

                    try
                    {
                        ComPort.DiscardInBuffer();
                    }
                    catch { }

                    try
                    {
                        ComPort.DiscardOutBuffer();
                    }
                    catch { }

                    // Same CRLF probe and drain as the rate search, at the single given rate.
                    SendCommand("\r\n");
                    int avgTime = Math.Max(16, (TimesAverage.ContainsKey(Baudrate)) ? TimesAverage[Baudrate] : 25);
                    int timeout = Math.Max(16, Convert.ToInt32(Math.Ceiling(avgTime * Time1BChar)));
                    Resp = ReceiveData(timeout, avgTime, "", false);
                    if (Resp.Response.Length > 0)
                    {
                        timeout = Convert.ToInt32(Math.Ceiling(50 * Time1BChar));
                        do
                        {
                            Resp2 = ReceiveData(timeout, 50, "", false);
                            Resp.Response += Resp2.Response;
                        } while (Resp2.Response.Length > 0);
                    }

                    if (Resp.Response.IndexOf("SYNTAX ERROR") != -1 || Resp.Response.IndexOf("ERROR:") != -1)
                    { // It seems there's a PI here! Let's just return true
                        timeout = Convert.ToInt32(Math.Ceiling(24 / Convert.ToSingle(Baudrate) * 1000f * 1.1f)) + 20;
                        Resp = ReceiveData(timeout, 0, "\x04", false);

                        // Here the caller's ref Baudrate is left as passed; only the field is set.
                        this.Baudrate = Baudrate;
                        return true;
                    }

                    // Get HW...
                    if (SendCommand("GETHW") == true)
                    {
                        timeout = Convert.ToInt32(Math.Ceiling(192 / Convert.ToSingle(Baudrate) * 1000f * 1.1f)) + 20;
                        Resp = ReceiveData(timeout, 0, "\r\n", false);

                        if (Resp.Response.Length > 4 && Resp.Response.IndexOf("GETHW\r\n") == -1)
                        {
                            // It seems there's a PI here! Let's just return true
                            timeout = Convert.ToInt32(Math.Ceiling(24 / Convert.ToSingle(Baudrate) * 1000f * 1.1f)) + 20;
                            Resp = ReceiveData(timeout, 0, "\x04", false);

                            this.Baudrate = Baudrate;
                            return true;
                        }
                    }
                }
                catch { }
            }

            // Every failed or thrown attempt ends here: the opened port is emptied, closed and
            // disposed before returning false.
            try
            {
                if (ComPort != null) {
                    if (ComPort.IsOpen) // Verify whether it is opened
                    {
                        try
                        {
                            ComPort.DiscardInBuffer();
                        }
                        catch { }

                        try
                        {
                            ComPort.DiscardOutBuffer();
                        }
                        catch { }

                        ComPort.Close();
                        while (ComPort.IsOpen)
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }
                        ComPort.Dispose();
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Open port and return true if connection has been successful
        /// </summary>
        /// <param name="PortNumber">Port index (withing the list). It starts at 0 -> PortsAvailable[PortNumber])</param>
        /// <param name="Baudrate">Specific Baudrate. If zero, automatically detects it</param>
        public bool OpenPort(int PortNumber, int Baudrate)
        {
            // Baudrate is a by-value copy, so a detected rate reaches the caller only through the
            // Baudrate field.
            return OpenPort(PortNumber, ref Baudrate);
        }

        /// <summary>
        /// Open port by name and return true if connection has been successful
        /// </summary>
        /// <param name="PortName">Port name</param>
        /// <param name="Baudrate">Specific Baudrate. If zero, automatically detects it</param>
        public bool OpenPort(String PortName, int Baudrate)
        {
            // -1 from the name lookup means there is no such port, so false is returned without
            // opening anything.
            int portIndex = GetPortIDByName(PortName);
            if (portIndex == -1) return false;
            return OpenPort(portIndex, ref Baudrate);
        }

        /// <summary>
        /// Open port by name and return true if connection has been successful
        /// </summary>
        /// <param name="PortName">Port name</param>
        /// <param name="Baudrate">1 Specific Baudrate if 0, automatically detects it</param>
        public bool OpenPort(String PortName, ref int Baudrate)
        {
            int portIndex = GetPortIDByName(PortName);
            if (portIndex == -1) return false;
            return OpenPort(portIndex, ref Baudrate);
        }

        /// <summary>
        /// Verify whether the port is Opened or not
        /// </summary>
        public bool isOpen()
        {
            // True only when a port object exists and reports open; any exception counts as
            // closed.
            try
            {
                if (ComPort != null) {
                    if (ComPort.IsOpen)
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Send command via port
        /// </summary>
        /// <param name="Command">Command</param>
        public bool SendCommand(string Command)
        {
            // Start time for the 400 ms limit on draining the output buffer.
            DateTime StopWatch = System.DateTime.Now;
            TimeSpan Dif = System.DateTime.Now - StopWatch;

            // A command without '\n' gets CRLF appended, so "GETHW" is sent as "GETHW\r\n", while
            // "\r\n" is sent unchanged.
            if (Command.IndexOf('\n') == -1)
                Command += "\r\n";

            // Discard the Buffer. No useful data to be received
            try { ComPort.DiscardInBuffer(); }
            catch { }

            // Send command
            try
            {
                // Unread input was thrown away just before this, so a following ReceiveData sees
                // only data arriving after the command. A write that throws, for example after the
                // 150 ms write timeout or with no port, returns false.
                ComPort.Write(Command);
            }
            catch { return false; }

            // Pumps messages for up to 400 ms until the output buffer is empty; bytes still
            // waiting after that make the result false.
            while (Dif.TotalMilliseconds < 400 && ComPort.BytesToWrite > 0) // while timeout is lesser than "x"...
            {
                System.Windows.Forms.Application.DoEvents();
                Dif = System.DateTime.Now - StopWatch;
            }

            // Timeout???? Real error!
            if (ComPort.BytesToWrite > 0) { return false; }

            return true;
        }

        /// <summary>
        /// Receive data
        /// </summary>
        /// <param name="Timeout">Timeout</param>
        /// <param name="LengthToWait">Wait for length, if 0, is disabled</param>
        /// <param name="StringToWait">Wait for specific data, if "", is disabled</param>
        /// <param name="FilterCRLF">Filter CRLF</param>
        public sCommResponse ReceiveData(Int32 Timeout, Int32 LengthToWait, string StringToWait, bool FilterCRLF)
        {
            // Two modes. With StringToWait empty, it waits for LengthToWait characters. Otherwise
            // it waits until StringToWait appears in the text. Either way it stops once Timeout
            // milliseconds pass with no new data, or when an error marker with a CRLF arrives.
            char[] Buffer;

            DateTime StopWatch = System.DateTime.Now;
            TimeSpan Dif = System.DateTime.Now - StopWatch;

            Int32 tmp = 0;
            Int32 received = 0;

            String Response = "";

            sCommResponse ret;
            ret.SyntaxError = false;

            if (StringToWait.Length == 0)
            { // No string to wait, it will count data instead of counting for string
                // One spare character beyond LengthToWait. A LengthToWait of 0 skips the loop, and
                // only the leftover read at the end can supply data.
                Buffer = new char[LengthToWait + 1];
                StopWatch = System.DateTime.Now;
                Dif = System.DateTime.Now - StopWatch;

                // The stopwatch restarts on every chunk, so Timeout limits silence, not total
                // time; a device that keeps sending can extend the wait indefinitely.
                while (Dif.TotalMilliseconds < Timeout && received < LengthToWait)
                {
                    System.Windows.Forms.Application.DoEvents();

                    try
                    {
                        if (ComPort.BytesToRead > 0)
                        {
                            // Each read is capped at the free space left in the buffer.
                            tmp = ComPort.Read(Buffer, received, Math.Min(ComPort.BytesToRead, Buffer.Length - received));
                            if (tmp > 0)
                            {
                                received += tmp;
                                // The whole text so far is rebuilt and searched after every chunk.
                                Response = new string(Buffer, 0, received);

                                // Checks for Syntax Error and Errors
                                if (Response.IndexOf("ERROR:") != -1 || Response.IndexOf("SYNTAX ERROR") != -1)
                                {
                                    // Response should end with \r\n or \n...
                                    if (Response.IndexOf("\r\n") != -1)
                                    {
                                        ret.SyntaxError = true;
                                        break; // Exit
                                    }
                                }

                                // Re-start Stop Watch
                                StopWatch = System.DateTime.Now;
                            }
                        }
                    }
                    catch { }

                    Dif = System.DateTime.Now - StopWatch;
                }
            }
            else
            { // We have to wait for something...
                // String mode starts with 512 characters and grows as needed.
                Buffer = new char[512];
                StopWatch = System.DateTime.Now;
                Dif = System.DateTime.Now - StopWatch;

                // The loop runs at least once and stops when StringToWait appears anywhere in the
                // accumulated text or when the silence exceeds Timeout.
                do
                {
                    System.Windows.Forms.Application.DoEvents();

                    try
                    {
                        if (ComPort.BytesToRead > 0)
                        {
                            // Example: with 400 characters received and 200 pending, 600 ≥ 512 and
                            // the pending count is at most 500, so the buffer grows to 1024; more
                            // than 500 pending grows it by that amount plus 10.
                            if ((received + ComPort.BytesToRead) >= Buffer.Length)
                            { // We need more space for the buffer...
                                if (ComPort.BytesToRead > 500)
                                    Array.Resize(ref Buffer, Buffer.Length + ComPort.BytesToRead + 10);
                                else
                                    Array.Resize(ref Buffer, Buffer.Length + 512);
                            }
                            tmp = ComPort.Read(Buffer, received, ComPort.BytesToRead);
                            if (tmp > 0)
                            {
                                received += tmp;
                                Response = new string(Buffer, 0, received);

                                // Checks for Syntax Error and Errors
                                if (Response.IndexOf("ERROR:") != -1 || Response.IndexOf("SYNTAX ERROR") != -1)
                                {
                                    // Response should end with \r\n or \n...
                                    if (Response.IndexOf("\r\n") != -1)
                                    {
                                        ret.SyntaxError = true;
                                        break; // Exit
                                    }
                                }

                                // Re-start Stop Watch
                                StopWatch = System.DateTime.Now;
                            }
                        }
                    }
                    catch { }

                    Dif = System.DateTime.Now - StopWatch;
                } while ((Dif.TotalMilliseconds < Timeout) && (Response.IndexOf(StringToWait) == -1));
            }

            // The whole idle time in milliseconds, so a wait of a minute or more reads as such.
            ret.Elapsed = Convert.ToInt32(Dif.TotalMilliseconds);
            // The response comes from the buffer, so text received before an early error exit is
            // included.
            if (received > 0) ret.Response = new string(Buffer, 0, received); else ret.Response = "";
            // Removes LF, CR and the \x04 character everywhere in the response.
            if (FilterCRLF)
            {
                ret.Response = ret.Response.Replace("\n", "");
                ret.Response = ret.Response.Replace("\r", "");
                ret.Response = ret.Response.Replace("\x04", "");
            }

            // Data that arrived after the wait ended is read after 15 ms. It is appended,
            // unfiltered, only in length mode; in string mode it is consumed and dropped. This
            // read is outside any try, so a closed or missing port throws here.
            if (ComPort.BytesToRead > 0)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(15);
                Response = ComPort.ReadExisting();
                if (StringToWait.Length == 0)
                    ret.Response += Response;
            }

            return ret;
        }

        /// <summary>
        /// Receive all left data
        /// </summary>
        public string ReceiveAllData()
        {
            // Pumps messages once, then returns whatever is pending, or "" when nothing is pending
            // or reading throws.
            System.Windows.Forms.Application.DoEvents();

            try
            {
                if (ComPort.BytesToRead > 0)
                {
                    return ComPort.ReadExisting();
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Get numeric part of a string
        /// </summary>
        /// <param name="NumericString">String</param>
        /// <returns>Numeric part</returns>
        public string ParseNumeric(string NumericString)
        {
            // Returns the first run of digits, commas and dots: "COM12" gives "12", "A1B2" gives
            // "1", and text with no digits gives "".
            string ret = "";
            char test;

            if (NumericString.Length > 0)
            {
                for (Int32 i = 0; i < NumericString.Length; i++)
                {
                    test = NumericString.Substring(i, 1)[0];
                    if ((test >= '0' && test <= '9') || test == ',' || test == '.')
                    {
                        ret += test.ToString();
                    }
                    else if (ret.Length > 0)
                    {
                        return ret;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Wrapping ReceiverHandler in a new SerialDataReceivedEventHandler each time still
        /// detaches correctly, because the two wrappers compare equal as long as ReceiverHandler is
        /// the same delegate on both calls. SerialPort raises DataReceived on a secondary thread,
        /// so the handler does not run on the UI thread. If attaching or detaching throws, AutoRX
        /// keeps its previous value.
        /// </summary>
        public bool AutoReception
        {
            get
            {
                return AutoRX;
            }
            set
            {
                if(AutoRX != value) {
                    try
                    {
                        if (value == true)
                        {
                            ComPort.DataReceived += new SerialDataReceivedEventHandler(ReceiverHandler);
                        }
                        else
                        {
                            ComPort.DataReceived -= new SerialDataReceivedEventHandler(ReceiverHandler);
                        }
                        AutoRX = value;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Closing errors, including a null port, are caught; the port is disposed only if it
        /// exists, and the port list is emptied.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (ComPort.IsOpen)
                    ComPort.Close();
            }
            catch
            {
            }
            if (ComPort != null)
                ComPort.Dispose();
            PortsAvailable.Clear();
        }
    }
}
