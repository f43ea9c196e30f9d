/*
 * A Windows Forms tool with two separate paths. The serial path opens a port chosen from the
 * system list, queries the printer and shows the model and version it reports, and can stream a
 * firmware image in framed chunks by one of two protocols. The serial-number path checks an
 * 18-character serial against a per-model prefix, AES-encrypts it into apply.dat and zips that
 * file with an executable into a chosen folder. The serial path shares state between threads:
 * received runs on the port's event thread and sets check, CheckSum, FwupdataFlag, machineModel
 * and checkProtocolNumber through AnalyzeResponse, while the upgrade methods poll those fields.
 * OpenPort_Click must run before any data arrives, because it creates writeEvent and attaches
 * received.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using System.Security.Cryptography;
using Ionic.Zip;
using System.Net.Sockets;

namespace PrinterSNUpdateApply
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Static and shared by every method; it is replaced with a new instance on each connect
        /// and set to null after a close or a finished upgrade, so callers must not keep a
        /// reference to an old port.
        /// </summary>
        static SerialPort serial = null;
        public Socket clientSock;                      //unused
        /// <summary>
        /// Set after every received line by TrySendNextLine. It is created only after a port opens
        /// successfully, so received relies on OpenPort_Click having run first.
        /// </summary>
        private static AutoResetEvent writeEvent;
        /// <summary>
        /// Reply state for the v2 chunk loop: 0 means no reply, 1 means the printer reported a
        /// checksum failure and the chunk is resent, 2 means success. AnalyzeResponse sets it and
        /// V2FwUpgrade clears it.
        /// </summary>
        public int CheckSum = 0;
        public int error_handle = 0;                   //unused
        /// <summary>
        /// Holds a 28-character slice that starts at "fingerprint" in the decoded v2 image;
        /// V2FwUpgrade splits it on '+' into FWHeaddata.
        /// </summary>
        public string FWVersionHead = "";
        /// <summary>
        /// Holds a 16-character header that begins with "dv1" within the first 16 characters of the
        /// image; it is split on '+' into AESFWHeaddata.
        /// </summary>
        public string FWVersion_Aes_Head = "";
        /// <summary>
        /// Set by ClosePort_Click.
        /// </summary>
        public bool breakForLoop = false;
        /// <summary>
        /// Cleared by serialwrite whenever a byte write throws.
        /// </summary>
        public static bool usbconnect = true;

        /// <summary>
        /// Byte offset of the next v2 chunk; it grows by the full chunk length after every chunk,
        /// including the last short one.
        /// </summary>
        public int sizenumber = 0;
        /// <summary>
        /// Length of the v2 payload after any 16-byte header has been removed; it is also sent in
        /// the M1 command.
        /// </summary>
        public int datalength = 0;
        public string[] FWHeaddata = { "", "", "" };
        public string[] AESFWHeaddata = { "", "", "" };
        /// <summary>
        /// Set by V2FwUpgrade when the reported model string contains one of the firmware header
        /// tokens.
        /// </summary>
        public bool MachineModelString = false;
        public FWupdata Fwstate;
        /// <summary>
        /// Becomes true when the printer answers "FWOK"; V2FwUpgrade waits on it before it sends
        /// any data.
        /// </summary>
        public bool FwupdataFlag = false;                         

        /// <summary>
        /// Used only as a pair of boolean constants: FWOK defaults to true and FWFAIL to false, so
        /// comparisons against FwupdataFlag read as protocol states.
        /// </summary>
        public class FWupdata
        {
            public bool FWOK = true;
            public bool FWFAIL;
        }

        /// <summary>
        /// Plain data holder for a version string, a download URL and a fingerprint; every property
        /// is a string.
        /// </summary>
        public class PELVILIAFormat
        {
            public string latest_version { get; set; }

            public string download_url { get; set; }
            public string fingerprint { get; set; }
        }

        /// <summary>
        /// Model identifier strings compared against machineModel, which the printer reports after
        /// a "p:" or "mdu:" prefix.
        /// </summary>
        public class Print_type
        {
            public string F10 = "daVinciF10";
            public string F20 = "daVinciF20";
            public string F1JS = "dv1JS0A000";
            public string FJR10 = "dv1J00A000";
            public string FJR10W = "dv1JW0A000";
        }

        public Print_type Print_type_define = new Print_type();
        /// <summary>
        /// Path read by V3FwUpgrade when the image has no 16-byte header; its last '\\'-separated
        /// segment is sent as the firmware name.
        /// </summary>
        public string file_name = "";
        public string file_data = "";
        public int test = 1;

        /// <summary>
        /// 1 while querying or idle, 2 during a v3 upgrade. received stores a model string only
        /// while it is 1, so firmware traffic cannot overwrite the model.
        /// </summary>
        public int fw_upgrade_flag = 1;
        /// <summary>
        /// Holds received text that has no line end yet; received consumes it one '\n'-terminated
        /// line at a time.
        /// </summary>
        private string read = "";
        public string headcommand = "";
        public string FWcheckHead = "";
        public string machineModel = "";
        public string fw_aes128 = "";

        /// <summary>
        /// Starts at 1 and becomes 3 when a reply line begins with the token "b". OpenPort_Click
        /// sends the v2 query only while it is still 1, and both upgrade methods reset it to 1 when
        /// they finish.
        /// </summary>
        public int checkProtocolNumber = 1;
       
        //----------------------
        // 隨時回報進度的 UI CallBack
        //----------------------
        // 明確宣告委派，以符合 .NET Compact Framework。
        private delegate void myUICallBack(string myStr, Control ctl);

        /// <summary>
        /// SerialPort construction is guarded so a failure still lets the form build. A new port
        /// object is never open, so both step buttons start disabled. The port list is then filled
        /// and the Connect button is shown red.
        /// </summary>
        public Form1()
        {
            try
            {
                serial = new SerialPort();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            InitializeComponent();

            if (serial != null)
            {
                if (serial.IsOpen == false)
                {
                    btnStep1.Enabled = false;
                    btnStep2.Enabled = false;
                }
            }

            PortNameGet();
            OpenPort.BackColor = Color.Red;
        }

        //----------------------
        // 搜尋可用的Port Name
        //----------------------
        private void PortNameGet()
        {
            // The designer's placeholder items are cleared first. Each port found also becomes the
            // box text, so the last name listed is preselected; with no ports the list stays empty
            // and the text keeps the designer value "COM1".
            PortNameBox.Items.Clear();
            try
            {
                foreach (String PortName in System.IO.Ports.SerialPort.GetPortNames())
                {
                    this.PortNameBox.Items.Add(PortName);
                    this.PortNameBox.Text = PortName;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        
        //----------------------
        // 關閉連接
        //----------------------
        private void ClosePort_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting breakForLoop is the only effect on other code; the close below is what
                // ends input, because received returns early once ReadExisting throws on a closed
                // port.
                breakForLoop = true;    //跳出接收資料的迴圈

                if (serial != null)
                {
                    serial.Close();
                    serial.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Set to null even when Close threw, so the next connect always builds a fresh port.
            // This handler is also called with null arguments from the model and version checks to
            // drop the connection.
            serial = null;

            btnStep1.Enabled = false;
            btnStep2.Enabled = false;
            OpenPort.Visible = true;
            ClosePort.Visible = false;

            txtPrinter.Text = "";
            txtVersion.Text = "";
            OpenPort.BackColor = Color.Red;
        }

        //----------------------
        // 開啟連接
        //----------------------
        private void OpenPort_Click(object sender, EventArgs e)
        {
            // Builds the port from the form settings, opens it, sends the v3 query, waits three
            // seconds, and falls back to the v2 query if no "b:" reply arrived in that time.
            serial = new SerialPort();

            serial.WriteTimeout = 5000;
            serial.ReadTimeout = 2000;
            // ISO-8859-1 maps every byte value 0–255 to exactly one character, so strings written
            // or read through ReadExisting keep their bytes unchanged.
            serial.Encoding = System.Text.Encoding.GetEncoding("iso-8859-1");  //很重要，傳輸Binary檔必須使用此Encoding
            serial.PortName = PortNameBox.GetItemText(PortNameBox.Text);
            // BaudRateBox is hidden, so this normally reads the designer default of 115200.
            serial.BaudRate = Convert.ToInt32(BaudRateBox.Text);
            serial.Parity = Parity.None;
            serial.DataBits = 8;
            serial.StopBits = StopBits.One;
            serial.RtsEnable = false;
            serial.DtrEnable = false;

            try
            {
                // If Open fails, the message is shown and the method returns with serial set but
                // closed and the buttons unchanged.
                serial.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            // DTR is raised and dropped again, then the input buffer is emptied, so bytes that
            // arrived before the query cannot be parsed as its reply.
            serial.DtrEnable = true;
            serial.DtrEnable = false;
            serial.DiscardInBuffer();
            bool serialPortisOpen = serial.IsOpen;

            ClosePort.Visible = true;
            OpenPort.Visible = false;

            if (serialPortisOpen)
            {
                // The event must exist before the handler is attached, because the first received
                // line calls TrySendNextLine, which sets it.
                writeEvent = new AutoResetEvent(false);
                // DataReceived is raised only once at least three bytes are waiting, so very short
                // replies may sit in the buffer until more bytes arrive.
                serial.ReceivedBytesThreshold = 3;
                serial.DataReceived += new SerialDataReceivedEventHandler(received);

                // The reply arrives on the port's event thread. It can set checkProtocolNumber to
                // 3 and fill txtPrinter and txtVersion through myUI.
                queryV3();
            }
            else
            {
                ClosePort.BackColor = Color.Red;
            }

            // This pause blocks the UI thread for three seconds so the v3 reply can arrive before
            // checkProtocolNumber is tested below.
            Thread.Sleep(3000);

            btnStep1.Enabled = true;

            // Still 1 means no line starting with the "b" token was seen, so the older v2 query is
            // sent.
            if (checkProtocolNumber == 1)
            {
                queryV2();
            }
        }

        //----------------------
        // 接收Serial傳來的資料
        //----------------------
        private void received(object sender, SerialDataReceivedEventArgs e)
        {
            String response;
            try
            {
                // ReadExisting is called on the sender rather than on the static field, because
                // the field may already be null after a close.
                response = ((SerialPort)sender).ReadExisting();  //serial may already be closed and null
            }
            catch (InvalidOperationException)
            {
                return;
            }

            read += response.Replace('\r', '\n');

            while (true)
            {
                int lineEnd = read.IndexOf('\n');

                if (lineEnd < 0)  // no complete line yet
                    break;
                else
                {
                    string line = read.Substring(0, lineEnd);

                    Console.WriteLine(line);
                    // Prefixes are matched without regard to case, and the length test requires at
                    // least one character after the prefix. A model value containing '$' is
                    // ignored.
                    if (line.ToLower().IndexOf("p:") == 0 && line.Length > 2)
                    {
                        line = line.Remove(0, 2);
                        if (fw_upgrade_flag == 1 && line.Length > 0 && line.IndexOf("$") == -1 )
                        {
                            machineModel = line;
                            // A "p:" model is stored and shown raw in txtPrinter, while an "mdu:"
                            // model below is only stored.
                            myUI(machineModel, txtPrinter);
                        }
                    }
                    else if (line.ToLower().IndexOf("v:") == 0 && line.Length > 2)
                    {
                        
                        line = line.Remove(0, 2);
                        
                        myUI(line, txtVersion);
                    }
                    else if (line.ToLower().IndexOf("mdu:") == 0 && line.Length > 4)
                    {
                        line = line.Remove(0, 4);
                        if (fw_upgrade_flag == 1 && line.Length > 0 && line.IndexOf("$") == -1)
                        {
                            machineModel = line;
                        }

                    }
                    else if (line.ToLower().IndexOf("fw_v:") == 0 && line.Length > 5)
                    {
                        line = line.Remove(0, 5);

                        myUI(line, txtVersion);
                    }
                       
                    // The line and its '\n' are removed from the buffer before analysis. A matched
                    // prefix has already been stripped, so AnalyzeResponse sees "1.2" rather than
                    // "V:1.2"; lines starting with "b:" match no prefix here and arrive whole.
                    read = read.Substring(lineEnd + 1);
                    if (line.Length > 0)
                        AnalyzeResponse(line);
                    
                    TrySendNextLine();
                }
            }
        }

        /// <summary>
        /// Removes leading control characters and whitespace, then turns exact reply words into the
        /// shared flags the upgrade loops poll. "ok" sets the static check to 2, "FWOK" sets
        /// FwupdataFlag, and "M2_OK" or "CheckSumOK" set CheckSum to 2 while "CheckSumFail" sets it
        /// to 1. Any other text is ignored, apart from the "b:" test below.
        /// </summary>
        public void AnalyzeResponse(string res)
        {
            //strip leading junk
            while (res.Length > 0 && res[0] < 32)
                res = res.Substring(1);
            res = res.Trim();

            if (res.Equals("ok"))
                check = 2;


            if (res.Equals("FWOK"))
                FwupdataFlag = true;

            
            if (res.Equals("M2_OK"))
                CheckSum = 2;

            if (res.Equals("CheckSumOK"))
                CheckSum = 2;
            if (res.Equals("CheckSumFail"))
                CheckSum = 1;
            
            // Contains matches "b:" anywhere in the line, but Query_Parse acts only when the text
            // before the first ':' is exactly "b".
            if (res.Contains("b:"))
                Query_Parse(res); 
        }

        //---------------------------
        //把印表機收到的送到下個地方
        //---------------------------
        public void TrySendNextLine()
        {
            writeEvent.Set();
        }

        /// <summary>
        /// Splits on ':' and tests only the first token. For example, "b:1" gives "b" and switches
        /// to protocol 3, while "xb:1" gives "xb" and changes nothing; a line with no ':' yields
        /// the whole line as the token.
        /// </summary>
        public void Query_Parse(string parse_data) // we need to parse our command using the data..
        {


            string[] token;
            char[] key1 = ":".ToCharArray();
            string request_token;

            token = parse_data.Split(key1);

            request_token = token[0];
            if (request_token == "b")
            {
                checkProtocolNumber = 3;
            }
            
        }

        //--------
        //機器版號
        //--------
        public void check_v_info_print_version(string version) // we need to parse our command using the data..
        {
            // For each of the three known models, one version string means the printer is already
            // current: both buttons are disabled, a message is shown and the port is closed. A
            // second version enables only Step2, and any other version enables only Step1. For F10
            // the Step2 version is "0.A.0", so "0.A.B" on an F10 matches no branch and leaves the
            // buttons as they were; models not listed also leave them unchanged.
            if (machineModel == Print_type_define.F10)    //daVinciF10
            {
                if (version == "0.A.1")
                {
                    myUI("false", btnStep1);
                    myUI("false", btnStep2);
                    MessageBox.Show("da Vinci 1.0 already up to the latest version");
                    ClosePort_Click(null, null);
                    return;
                }
                else if (version == "0.A.0")
                {
                    myUI("false", btnStep1);
                    myUI("true", btnStep2);
                    return;
                }
                else if (version != "0.A.B" && version != "0.A.1")
                {
                    myUI("true", btnStep1);
                    myUI("false", btnStep2);
                    return;
                }

            }


            else if (machineModel == Print_type_define.F20)    //daVinciF20
            {

                if (version == "0.A.1")
                {
                    myUI("false", btnStep1);
                    myUI("false", btnStep2);
                    MessageBox.Show("da Vinci 2.0 already up to the latest version");
                    ClosePort_Click(null, null);
                    return;
                }
                else if (version == "0.A.B")
                {
                    myUI("false", btnStep1);
                    myUI("true", btnStep2);
                    return;
                }
                else if (version != "0.A.B" && version != "0.A.1")
                {

                    myUI("true", btnStep1);
                    myUI("false", btnStep2);
                    return;
                }

            }


            else if (machineModel == Print_type_define.F1JS)   // daVinciFJr.
            {
                if (version == "0.A.1")
                {

                    // Unlike the two branches above, this one sets Enabled directly, so it relies
                    // on being called from the UI thread.
                    btnStep1.Enabled = false;
                    btnStep2.Enabled = false;

                    MessageBox.Show("da Vinci Jr. 3in1 already up to the latest version");
                    ClosePort_Click(null, null);
                    return;
                }
                else if (version == "0.A.B")
                {
                    btnStep1.Enabled = false;
                    btnStep2.Enabled = true;
                    return;
                }
                else if (version != "0.A.B" && version != "0.A.1")
                {

                    btnStep1.Enabled = true;
                    btnStep2.Enabled = false;
                }
            }

        }

        /// <summary>
        /// The parameter hides the field of the same name, so this method only reads the value
        /// passed in. Each known identifier maps to a display name in txtPrinter; anything else
        /// shows "no support", tells the user which models to connect, and closes the port.
        /// </summary>
        public void check_p_info_print_model(string machineModel) // we need to parse our command using the data..
        {
            if (machineModel == Print_type_define.F10)  //daVinciF10
            {
                myUI("da Vinci 1.0", txtPrinter);
                return;
            }
            else if (machineModel == Print_type_define.F20)  //daVinciF20
            {
                myUI("da Vinci 2.0", txtPrinter);
                return;
            }
            else if (machineModel == Print_type_define.F1JS)  //daVinciFJr.
            {
                myUI("da Vinci Jr. 3in1", txtPrinter);
                return;
            }
            else if (machineModel == "dvF10SA000")  //daVinciF10A
            {
                myUI("da Vinci 1.0A", txtPrinter);
                return;
            }
            else if (machineModel == Print_type_define.FJR10)  //daVinciFJr.Basic
            {
                myUI("da Vinci Jr. Basic", txtPrinter);
                return;
            }
            else if (machineModel == Print_type_define.FJR10W)  //daVinciFJr.WIFI
            {
                myUI("da Vinci Jr. WIFI", txtPrinter);
                return;
            }
            else
            {
                myUI("no support", txtPrinter);
                MessageBox.Show("Please connect:\r\nda Vinci 1.0/da Vinci 2.0/da Vinci Jr. 3in1");
                ClosePort_Click(null, null);
                return;
            }
        }

        //--------------
        //詢問印表機資訊
        //--------------
        public void queryV3()
        {
            // The flag is set back to 1 so that model lines in the reply are stored. A write
            // failure, including a NullReferenceException when no port exists, is only logged.
            fw_upgrade_flag = 1;
            string command = "XYZv3/query=bpv";
            try
            {
                serial.Write(command);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public void queryV2()
        {
            // Same rules as queryV3; this v2 query is sent only when no "b" reply switched the
            // protocol.
            fw_upgrade_flag = 1;
            string command = "PELVILIA_@3D:0";
            try
            {
                serial.Write(command);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        
        //-------------------
        // 隨時回報進度的UI
        //-------------------
        private void myUI(string myStr, Control ctl)
        {
            // Can be called from any thread; off the UI thread it re-enters itself through a
            // blocking Invoke. A TextBox receives the string plus CRLF. A Button reads
            // "true"/"false" as Enabled and "true1"/"false1" as Visible. Any other string, and any
            // other control type, is ignored.
            if (this.InvokeRequired)
            {
                myUICallBack myUpdate = new myUICallBack(myUI);
                this.Invoke(myUpdate, new object[] { myStr, ctl });
            }
            else
            {                
                if (ctl is TextBox)
                {                     
                    ctl.Text = myStr + "\r\n";
                }
                else if (ctl is Button)
                {                    
                    if (myStr == "false")
                    {
                        ctl.Enabled = false;
                    }
                    else if (myStr == "true")
                    {
                        ctl.Enabled = true;
                    }
                    else if (myStr == "false1")
                    {
                        ctl.Visible = false;
                    }
                    else if (myStr == "true1")
                    {
                        ctl.Visible = true;
                    }
                }
            }
        }
        

        private void btnStep1_Click(object sender, EventArgs e)
        {
            // The only effect of this handler is to disable its own button.
            btnStep1.Enabled = false;
        }

        private void btnStep2_Click(object sender, EventArgs e)
        {
                        
        }

        //----------------------------
        //     Firmware upgrade
        //-----------------------------
        public static int check = 0;
        /// <summary>
        /// pArgs is an object[] whose first element is the image bytes. The method strips an
        /// optional 16-byte header, announces the name and size, waits up to 10 seconds for "ok",
        /// then sends frames made of a 4-byte big-endian index, a 4-byte big-endian length, the
        /// payload and 4 zero bytes. Each frame waits for a fresh "ok". It finishes with the end
        /// command and closes the port. Setting fw_upgrade_flag to 2 stops received from taking
        /// model lines during the transfer.
        /// </summary>
        public void V3FwUpgrade(Object pArgs)
        {
            fw_upgrade_flag = 2;
            byte[] arg = (byte[])((object[])pArgs)[0];
            // An image shorter than 16 bytes makes this allocation throw before anything is sent.
            byte[] k = new byte[arg.Length - 16];
            

            // The whole image is decoded as UTF-8 only to search for header text; the search
            // window covers the first 16 characters, so a string shorter than 16 characters throws
            // here.
            FWcheckHead = Encoding.UTF8.GetString(arg);
            int i = FWcheckHead.IndexOf("dv1", 0, 16);
            if (i == -1 && FWcheckHead.IndexOf("dv1J", 0, 16) != -1)
                i = FWcheckHead.IndexOf("dv1J", 0, 16);

            if (i != -1)
            {
                try
                {
                    // The header text is taken from position i of the decoded string, while the
                    // copy below always drops the first 16 bytes of arg. Any failure inside this
                    // try is swallowed, leaving the fields set so far.
                    FWVersion_Aes_Head = FWcheckHead.Substring(i, 16);
                    AESFWHeaddata = FWVersion_Aes_Head.Split('+');
                    FWcheckHead = FWcheckHead.Remove(i, 16);
                    Array.Copy(arg, 16, k, 0, arg.Length - 16);
                    arg = new byte[k.Length];
                    Array.Copy(k, 0, arg, 0, arg.Length);
                }
                catch
                {
                }
            }

            //---------------
            //採用新的韌體protocol
            //設定cmd和檔頭 
            string cmd = "XYZv3/firmware=";
            string end = "XYZv3/uploadDidFinish";

            // Only the last segment after '\\' is sent as the firmware name.
            string[] fileName = file_name.Split('\\');
            //---------------------------
            //send 
            
            if (i != -1)
                arg = k;
            else
                arg = File.ReadAllBytes(file_name);

            check = 0;  //an earlier "ok" must not count as the reply to this command
            try
            {
                //Write firmware's name and size
                serial.Write(cmd + fileName[fileName.Length - 1] + "," + arg.Length);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            
            // A full frame is 8192 payload bytes plus 12 bytes of framing, so one buffer of 8204
            // bytes is reused for every frame.
            int dataSize = 8192;
            int cmdSize = 12;           //每段前8byte、後4byte
            int number = 0;
            byte[] firmwarecode = new byte[dataSize + cmdSize];
            int zero = 0;
            byte[] headData;
            // BitConverter uses the host byte order. The frames copy bytes [3],[2],[1],[0], which
            // yields big-endian on a little-endian host.
            byte[] dataSizeData = BitConverter.GetBytes(dataSize);
            byte[] zeroData = BitConverter.GetBytes(zero);

            // For a 20000-byte image, fwSize is 2 and remainder is 3616, so frames 0 and 1 carry
            // 8192 bytes and frame 2 carries 3616. For 16384 bytes the remainder is 0, and the
            // loop ends after frame 1 because x reaches the total, so no empty frame is sent.
            int fwTotalSize = arg.Length;
            int fwSize = arg.Length / dataSize;
            int remainder = arg.Length % dataSize;
            int x = 0;

            
            //Wait for the printer's reply, up to 10s
            DateTime PreTime = DateTime.Now;
            // This loop spins without sleeping until received sets check to 2. TimeSpan.Seconds is
            // the 0–59 seconds part of the elapsed time.
            while (check == 0)
            {
                DateTime NowTime = DateTime.Now;
                if ((NowTime - PreTime).Seconds > 10)
                {
                    MessageBox.Show("L_FW_UPGRAD_FAILED");
                    return;
                }
            }

            //Write firmware                    
            while (x < fwTotalSize)
            {
                headData = BitConverter.GetBytes(number);

                // PreTime is reset after every frame, so this limit applies to the wait for each
                // acknowledgement. On timeout the port is closed and the UI returns to the
                // disconnected state before the failure message.
                if ((DateTime.Now - PreTime).Seconds > 5)
                {
                    try
                    {
                        try
                        {
                            if (serial != null)
                            {
                                serial.Close();
                                serial.Dispose();
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }

                        serial = null;

                        OpenPort.Visible = true;
                        ClosePort.Visible = false;
                        btnStep1.Enabled = false;
                        btnStep2.Enabled = false;
                        OpenPort.BackColor = Color.Red;
                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }

                    MessageBox.Show("L_FW_UPGRAD_FAILED");
                    return;
                }

                // A frame is sent only after an "ok"; check is cleared right after the write, so
                // the outer loop spins until the printer acknowledges this frame.
                while (check == 2)
                {
                    // number reaches fwSize only on the final short frame, whose length field
                    // carries remainder instead of 8192.
                    if (number == fwSize)
                    {
                        dataSizeData = BitConverter.GetBytes(remainder);
                        mem_copy(firmwarecode, 8, arg, x, remainder);

                        firmwarecode[0] = headData[3];
                        firmwarecode[1] = headData[2];
                        firmwarecode[2] = headData[1];
                        firmwarecode[3] = headData[0];

                        firmwarecode[4] = dataSizeData[3];
                        firmwarecode[5] = dataSizeData[2];
                        firmwarecode[6] = dataSizeData[1];
                        firmwarecode[7] = dataSizeData[0];
                    
                        // The 4-byte zero trailer follows the payload directly, so its position
                        // depends on the payload length.
                        firmwarecode[remainder + 8] = zeroData[3];
                        firmwarecode[remainder + 9] = zeroData[2];
                        firmwarecode[remainder + 10] = zeroData[1];
                        firmwarecode[remainder + 11] = zeroData[0];

                        serial.Write(firmwarecode, 0, remainder + cmdSize);       
                    }
                    else
                    {
                        mem_copy(firmwarecode, 8, arg, x, dataSize);

                        firmwarecode[0] = headData[3];
                        firmwarecode[1] = headData[2];
                        firmwarecode[2] = headData[1];
                        firmwarecode[3] = headData[0];

                        firmwarecode[4] = dataSizeData[3];
                        firmwarecode[5] = dataSizeData[2];
                        firmwarecode[6] = dataSizeData[1];
                        firmwarecode[7] = dataSizeData[0];
                    
                        firmwarecode[dataSize + 8] = zeroData[3];
                        firmwarecode[dataSize + 9] = zeroData[2];
                        firmwarecode[dataSize + 10] = zeroData[1];
                        firmwarecode[dataSize + 11] = zeroData[0];

                        serial.Write(firmwarecode, 0, dataSize + cmdSize);
                    }

                    // Clearing check here means a late or duplicate "ok" from before this write is
                    // not counted as this frame's acknowledgement.
                    check = 0;

                    x = x + dataSize;
                    number = number + 1;

                    try
                    {
                        // The shared buffer is zeroed between frames.
                        for (int zr = 0; zr < firmwarecode.Length; zr++)
                        {
                            firmwarecode[zr] = 0;
                        }
                    }
                    catch (System.Exception ex)
                    {
                       Console.WriteLine(ex.Message);
                    }

                    if ((DateTime.Now - PreTime).Seconds > 5)
                    {
                        MessageBox.Show("L_FW_UPGRAD_FAILED");
                        return;
                    }

                    PreTime = DateTime.Now;
                }

            }//while end

            //Write the end
            try
            {
                // The end command is sent even if an earlier write failed, because write errors
                // are only logged.
                serial.Write(end);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


            // The flag goes back to 1 so model lines are accepted again after the upgrade.
            fw_upgrade_flag = 1;

            try
            {
                serial.Close();
                serial = null;

                // Resetting to 1 means the next connect again sends the v2 query unless a "b"
                // reply arrives first.
                checkProtocolNumber = 1;

                btnStep1.Enabled = false;
                btnStep2.Enabled = false;
                myUI("true1", OpenPort);
                myUI("false1", ClosePort);
                OpenPort.BackColor = Color.Red;

                MessageBox.Show("FW_UPGRAD_SUCCESS");
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// pArgs holds the image bytes and a version string. The method sends the v2 start command,
        /// waits up to 10 seconds for "FWOK", sends "M1:&lt;major&gt;,&lt;length&gt;", then sends
        /// 10236-byte chunks, each followed by a 4-byte big-endian additive checksum. Each chunk is
        /// resent while the printer replies "CheckSumFail", and the port is closed at the end. The
        /// header fields are reset first so values from an earlier run do not carry over.
        /// </summary>
        public void V2FwUpgrade(Object pArgs)
        {
            object[] pArgList = (object[])pArgs;
            byte[] data = (byte[])pArgList[0];
            string ver = (string)pArgList[1];

            // f1 supplies only the constants true (FWOK) and false (FWFAIL) for the comparisons
            // below.
            FWupdata f1 = new FWupdata();
            string pCMDSTART = "PELVILIA_@3D:3";
            FWHeaddata = new string[] { "", "", "" };
            AESFWHeaddata = new string[] { "", "", "" };
            sizenumber = 0;
            string[] piecemeal;

            string puFWSTART;

            int number = 0;
            int puDATALENGTH = 10236;               //定義每段的bytes數
            int cmdLength = 4;
            byte[] pCMDSTARTdata = Encoding.Default.GetBytes(pCMDSTART);
            // An image shorter than 16 bytes makes this allocation throw.
            byte[] fileReenforce = new byte[data.Length - 16];
            byte[] firmwarecode = new byte[puDATALENGTH + cmdLength];

            FWcheckHead = Encoding.UTF8.GetString(data);
            int i = FWcheckHead.IndexOf("dv1", 0, 16);   //檢查是不是aes加密
            if (i == -1 && FWcheckHead.IndexOf("dv1J", 0, 16) != -1)
                i = FWcheckHead.IndexOf("dv1J", 0, 16);
            
            if (i != -1) //若有頭標加密字串
            {
                try
                {
                    FWVersion_Aes_Head = FWcheckHead.Substring(i, 16);
                    AESFWHeaddata = FWVersion_Aes_Head.Split('+');
                    FWcheckHead = FWcheckHead.Remove(i, 16);
                    Array.Copy(data, 16, fileReenforce, 0, data.Length - 16);
                    data = new byte[fileReenforce.Length];
                    Array.Copy(fileReenforce, 0, data, 0, data.Length);
                }
                catch
                {
                }
            }

            // The fingerprint slice is 28 characters; a shorter remainder makes Substring throw,
            // and the catch leaves FWHeaddata as the reset {"","",""}.
            int j = FWcheckHead.IndexOf("fingerprint");
            if (j != -1)
            {
                try
                {
                    FWVersionHead = FWcheckHead.Substring(j, 28);
                    FWHeaddata = FWVersionHead.Split('+');
                }
                catch
                {
                }
            }

            try
            {
                // Without a fingerprint, FWHeaddata[1] is the empty string, and every string
                // contains it, so the result is true whenever machineModel is not null. Exceptions
                // leave the previous value in place.
                MachineModelString = (machineModel.Contains(FWHeaddata[1])) || (machineModel.Contains(AESFWHeaddata[0])) || (machineModel.Contains(FWcheckHead[1]));
            }
            catch
            {
            }
            
            byte[] checksumData;
            bool state = true;

            datalength = data.Length;

            // For 25000 bytes, nFwSegment is 2 and remainderData is 4528, so the chunks are 10236,
            // 10236 and 4528 bytes, each followed by 4 checksum bytes. For exactly 20472 bytes the
            // remainder is 0, and the loop ends after two chunks.
            int nFwSegment = data.Length / puDATALENGTH;    //完整傳了幾段
            int remainderData = data.Length % puDATALENGTH; //最後一段長幾bytes
            // Only the text before the first '.' is sent. For example, version "3.1.2" with 25000
            // bytes gives "M1:3,25000".
            piecemeal = ver.Split('.');
            puFWSTART = "M1:" + piecemeal[0] + "," + datalength;

            // Unlike the chunk writes, this write is not wrapped, so a failure here leaves the
            // method as an exception.
            serial.Write(pCMDSTARTdata, 0, pCMDSTARTdata.Length);       //送cmd

            byte[] bufferData = Encoding.Default.GetBytes(puFWSTART);

            DateTime PreTime = DateTime.Now;
            // FwupdataFlag starts false (FWFAIL), so this loop spins until received sees "FWOK".
            // After 10 seconds the port is closed and the method returns.
            while (FwupdataFlag == f1.FWFAIL)
            {
                DateTime NowTime = DateTime.Now;
                if ((NowTime - PreTime).Seconds > 10)
                {
                    try
                    {
                        serial.Close();
                        serial.Dispose();
                    }
                    catch
                    {
                    }
                    MessageBox.Show("L_FW_UPGRAD_FAILED");
                    return;
                }
            }

            if (FwupdataFlag == f1.FWOK) //送訊息 M1 with reenforce code
            {
                state = serialwrite(bufferData, 0, bufferData.Length);

                while (sizenumber < datalength) //送韌體內容
                {
                    if (number == nFwSegment) //如果剩下部分
                    {
                        // The last, shorter chunk is delayed by 500 ms before it is sent.
                        Thread.Sleep(10 * 50);
                        mem_copy(firmwarecode, 0, data, sizenumber, remainderData);
                        // The checksum is the plain sum of the chunk bytes. For example, bytes
                        // 0x01 and 0xFF give 256, which is sent as 00 00 01 00.
                        checksumData = BitConverter.GetBytes(checksum(data, sizenumber, remainderData));
                        firmwarecode[remainderData] = checksumData[3];
                        firmwarecode[remainderData + 1] = checksumData[2];
                        firmwarecode[remainderData + 2] = checksumData[1];
                        firmwarecode[remainderData + 3] = checksumData[0];
                        state = serialwrite(firmwarecode, 0, remainderData + cmdLength);
                    }
                    else
                    {
                        mem_copy(firmwarecode, 0, data, sizenumber, puDATALENGTH);
                        checksumData = BitConverter.GetBytes(checksum(data, sizenumber, puDATALENGTH));

                        firmwarecode[puDATALENGTH] = checksumData[3];
                        firmwarecode[puDATALENGTH + 1] = checksumData[2];
                        firmwarecode[puDATALENGTH + 2] = checksumData[1];
                        firmwarecode[puDATALENGTH + 3] = checksumData[0];
                        state = serialwrite(firmwarecode, 0, puDATALENGTH + cmdLength);
                    }
                    // The 80 ms pause gives the printer time to answer "CheckSumFail" before
                    // CheckSum is tested.
                    Thread.Sleep(10 * 8);
                    // CheckSum is cleared before each resend, so only a new failure reply triggers
                    // another. The loop has no retry limit.
                    while (CheckSum == 1)
                    {
                        CheckSum = 0;
                        if (number == nFwSegment) //如果剩下部分
                            state = serialwrite(firmwarecode, 0, remainderData + cmdLength);
                        else
                            state = serialwrite(firmwarecode, 0, puDATALENGTH + cmdLength);

                        Thread.Sleep(10 * 8);
                    }

                    // state reflects only the most recent write, so a failed write followed by a
                    // successful resend still counts as success.
                    if (!state)
                    {
                        try
                        {
                            serial.Close();
                            serial.Dispose();
                        }
                        catch
                        {
                        }
                        MessageBox.Show("L_FW_UPGRAD_FAILED");
                        return;
                    }

                    // Cleared so a reply to this chunk cannot be read as the reply to the next
                    // one.
                    CheckSum = 0;
                    sizenumber = sizenumber + puDATALENGTH;
                    number = number + 1;
                    try
                    {
                        for (int zr = 0; zr < firmwarecode.Length; zr++)
                        {
                            firmwarecode[zr] = 0;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // The success path and the case where FwupdataFlag ended true both arrive here;
            // exceptions from closing or from the UI calls are swallowed.
            try
            {
                serial.Close();
                serial.Dispose();
                serial = null;

                checkProtocolNumber = 1;

                btnStep1.Enabled = false;
                btnStep2.Enabled = false;
                myUI("true1", OpenPort);
                myUI("false1", ClosePort);
                OpenPort.BackColor = Color.Red;

                MessageBox.Show("FW_UPGRAD_SUCCESS");
            }
            catch
            {
            }
        }

        //------------------------
        //送檔案的時候一定送的過去
        //------------------------
        public bool serialwrite(byte[] buffer, int offset, int bufferlength)
        {
            // Any exception, including a null port, returns false and clears usbconnect instead of
            // propagating.
            try
            {
                serial.Write(buffer, offset, bufferlength);
                return true;
            }
            catch
            {
                usbconnect = false;
                return false;
            }
        }

        //-------------------------------
        //copy資料的memory controller.
        //-------------------------------
        public void mem_copy(byte[] dst, int dst_offst, byte[] src, int src_offst, int len)
        {
            // Copies len bytes forward from src to dst one at a time. A len of 0 copies nothing,
            // and a range past either array throws IndexOutOfRangeException.
            int i = 0;

            for (i = 0; i < len; i++)
            {
                dst[dst_offst++] = src[src_offst++];
            }
        }

        public string Get_web_fw_model()
        {
            // The list ends with a comma, so splitting it on ',' gives an empty last entry.
            return ("davincif10_V2,davincif20_V2,dv1JS0A000_V2,");   //為ws上傳後做修改
        }

        #region firmware check sum
        /// <summary>
        /// The size parameter is the start offset. The sum of bytes from size to size+len-1 is
        /// returned; at most 10236 × 255 = 2,610,180 for one v2 chunk, well within int.
        /// </summary>
        public int checksum(byte[] FWdata, int size, int len)
        {
            int checkdata = 0;
            for (int n = size; n < (size + len); n++)
            {
                checkdata += FWdata[n];
            }
            return checkdata;
        }
        #endregion

        #region int of firmware
        /// <summary>
        /// Splits on '.' into at most splitNumber parts and weights each part by 100 per position.
        /// A single letter maps to 10–35 (a or A gives 10); other parts are parsed as integers, and
        /// a non-numeric part throws. For example, "0.A.1" with 3 gives 0, then 10 → 1000, then
        /// 1001. A part of 100 or more spills into the next position.
        /// </summary>
        public int GetVersionInt(string str, int splitNumber)
        {
            int version = 0;
            char[] sep = ".".ToCharArray();
            string[] strAry = str.Split(sep, splitNumber);
            int[] versionAry = new int[strAry.Count()];

            for (int index = 0; index < strAry.Count(); index++)
            {
                if (strAry[index].Length == 1)
                {
                    char c = Convert.ToChar(strAry[index]);

                    if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                        versionAry[index] = Char.ToLower(c) - 'a' + 10;
                    else
                        versionAry[index] = Convert.ToInt32(strAry[index]);
                }
                else
                    versionAry[index] = Convert.ToInt32(strAry[index]);

                version += versionAry[index];

                if (index < strAry.Count() - 1)
                    version = version * 100;
            }

            return version;
        }
        #endregion

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        #region Apply button
        /// <summary>
        /// Checks the trimmed serial, writes its encrypted form to apply.dat next to the
        /// executable, then asks for a folder and saves &lt;serial&gt;.zip there containing the
        /// tool executable and apply.dat. apply.dat is written before the folder dialog, so it
        /// exists even when the dialog is cancelled.
        /// </summary>
        private void btn_Apply_Click(object sender, EventArgs e)
        {
            string PrintSN = txt_PrinterSN.Text.Trim();
            lbl_Message.ForeColor = Color.Red;

            // The length check comes first, so the six-character Substring calls below cannot
            // throw.
            if (PrintSN.Length != 18)
            {
                lbl_Message.Text = "SN length should be 18 characters, please check!";
                return;
            }

            // cb_PrinterName is a DropDownList, so SelectedItem is either one of its items or
            // null.
            if (cb_PrinterName.SelectedItem == null)
            {
                lbl_Message.Text = "Printer Name or SN error, please check!";
                return;
            }

            // Each model name is compared as an exact string, including case, with the matching
            // entry in cb_PrinterName, and the serial must start with that model's six-character
            // prefix.
            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci mini w+")
            {
                if (PrintSN.Substring(0, 6) != "3FM3WP")
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }

            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci Mini w")
            {
                // Either of two prefixes is accepted for this model.
                if ((PrintSN.Substring(0, 6) != "3FM1WP") && (PrintSN.Substring(0, 6) != "3FM1JP"))  //3FM1JP:EU版Mini W代號
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }

            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci miniMaker")
            {
                if (PrintSN.Substring(0, 6) != "3FM1XP")
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }

            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci nano")
            {
                if (PrintSN.Substring(0, 6) != "3FNAXP")
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }

            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci nano w")
            {
                if (PrintSN.Substring(0, 6) != "3FNAWP")
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }

            if (cb_PrinterName.SelectedItem.ToString() == "da Vinci Jr. 1.0")
            {
                if (PrintSN.Substring(0, 6) != "3F1JOP")
                {
                    lbl_Message.Text = "Printer Name or SN error, please check!";
                    return;
                }
            }
            
            // AesEncryptBase64 returns an empty string on failure, in which case apply.dat would
            // hold an empty string.
            string encryptString = AesEncryptBase64(PrintSN, "YOUR_CRYPTO_KEY");
            // FileMode.Create replaces any existing apply.dat.
            using (FileStream fs = System.IO.File.Open(Application.StartupPath + "/apply.dat", FileMode.Create))
            using (BinaryWriter bw = new BinaryWriter(fs, Encoding.UTF8))
            {
                // BinaryWriter.Write(string) writes a length prefix followed by the UTF-8 bytes,
                // so a reader must use BinaryReader.ReadString.
                bw.Write(encryptString);
            }

            FolderBrowserDialog fBD = new FolderBrowserDialog();
            if (fBD.ShowDialog() == DialogResult.OK)
            {
                using (ZipFile zip = new ZipFile())
                {
                    // The empty directory argument places both entries at the root of the archive.
                    zip.AddFile(Application.StartupPath + "/PrinterSNUpdateTool.exe", "");
                    zip.AddFile(Application.StartupPath + "/apply.dat", "");
                    zip.Save(fBD.SelectedPath + "\\" + PrintSN + ".zip");
                }
                lbl_Message.Text = "Successfully!";
                lbl_Message.ForeColor = Color.Black;
            }
            else
                lbl_Message.Text = "";
        }

        private void txt_PrinterSN_TextChanged(object sender, EventArgs e)
        {
            // Apply starts disabled in the designer and becomes enabled on the first edit; it is
            // never disabled again.
            btn_Apply.Enabled = true;
        }

        /// <summary>
        /// 進行AES加密及Base64加密
        /// </summary>
        /// <param name="SourceStr">待加密字串</param>
        /// <param name="CryptoKey">金鑰</param>
        /// <returns>已加密(AES&Base64)</returns>
        private static string AesEncryptBase64(string SourceStr, string CryptoKey)
        {
            // The key is the SHA-256 of the UTF-8 key string, 32 bytes for AES-256, and the IV is
            // its MD5, 16 bytes. Because the IV depends only on the key, the same serial always
            // yields the same output. With the default CBC mode and PKCS7 padding, an 18-byte
            // serial pads to 32 bytes, which Base64 turns into 44 characters. Errors are shown in
            // a message box and an empty string is returned.
            string EncryptStr = "";

            try
            {
                //實體化 AES 加密
                AesCryptoServiceProvider _AES = new AesCryptoServiceProvider();

                //實體化 MD5 、SHA-256 加密
                MD5CryptoServiceProvider _md5 = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider _Sha256 = new SHA256CryptoServiceProvider();

                //設定自訂金鑰
                byte[] key = _Sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(CryptoKey));
                byte[] iv = _md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(CryptoKey));
                _AES.Key = key;
                _AES.IV = iv;

                //設定待加密字串
                byte[] SourceData = System.Text.Encoding.UTF8.GetBytes(SourceStr);

                //宣告綁定 MemoryStream 的 CryptoStream 加密器
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, _AES.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(SourceData, 0, SourceData.Length);
                        // The final padded block reaches the MemoryStream only after
                        // FlushFinalBlock, so ms.ToArray must come after it.
                        cs.FlushFinalBlock();

                        //設定加密字串
                        EncryptStr = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return EncryptStr;
        }

        /// <summary>
        /// 進行AES解密及Base64解密
        /// </summary>
        /// <param name="SourceStr">待解密字串</param>
        /// <param name="CryptoKey">金鑰</param>
        /// <returns>已解密(AES&Base64)</returns>
        private static string AesDecryptBase64(string SourceStr, string CryptoKey)
        {
            // Reverses AesEncryptBase64 with the same key and IV derivation. Input that is not
            // valid Base64, or bytes encrypted under a different key, end in the catch, which
            // shows the message and returns an empty string.
            string DecryptStr = "";

            try
            {
                //實體化 AES 解密
                AesCryptoServiceProvider _AES = new AesCryptoServiceProvider();

                //實體化 MD5 、SHA-256 加密
                MD5CryptoServiceProvider _md5 = new MD5CryptoServiceProvider();
                SHA256CryptoServiceProvider _Sha256 = new SHA256CryptoServiceProvider();

                //設定自訂金鑰
                byte[] key = _Sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(CryptoKey));
                byte[] iv = _md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(CryptoKey));
                _AES.Key = key;
                _AES.IV = iv;

                //設定待解密字串
                byte[] SourceData = Convert.FromBase64String(SourceStr);

                //宣告綁定 MemoryStream 的 CryptoStream 解密器
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, _AES.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(SourceData, 0, SourceData.Length);
                        cs.FlushFinalBlock();

                        //設定解密字串
                        DecryptStr = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return DecryptStr;
        }
        #endregion

        #region windows GUI initialization
        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Standard Forms disposal: the component container is disposed only when disposing is
            // true and the container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.BaudRateBox = new System.Windows.Forms.ComboBox();
            this.PortNameBox = new System.Windows.Forms.ComboBox();
            this.ClosePort = new System.Windows.Forms.Button();
            this.OpenPort = new System.Windows.Forms.Button();
            this.txtPrinter = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnStep2 = new System.Windows.Forms.Button();
            this.btnStep1 = new System.Windows.Forms.Button();
            this.lbl_PrinterModel = new System.Windows.Forms.Label();
            this.lbl_SN = new System.Windows.Forms.Label();
            this.txt_PrinterSN = new System.Windows.Forms.TextBox();
            this.lbl_Message = new System.Windows.Forms.Label();
            this.cb_PrinterName = new System.Windows.Forms.ComboBox();
            this.btn_Apply = new System.Windows.Forms.Button();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.BaudRateBox);
            this.groupBox3.Controls.Add(this.PortNameBox);
            this.groupBox3.Location = new System.Drawing.Point(12, 170);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(210, 61);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Serial Port Set";
            // 
            // BaudRateBox
            // 
            this.BaudRateBox.FormattingEnabled = true;
            this.BaudRateBox.Items.AddRange(new object[] {
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.BaudRateBox.Location = new System.Drawing.Point(6, 29);
            this.BaudRateBox.Name = "BaudRateBox";
            this.BaudRateBox.Size = new System.Drawing.Size(107, 21);
            this.BaudRateBox.TabIndex = 2;
            this.BaudRateBox.Text = "115200";
            this.BaudRateBox.Visible = false;
            // 
            // PortNameBox
            // 
            this.PortNameBox.FormattingEnabled = true;
            this.PortNameBox.Items.AddRange(new object[] {
            "-- Printer Model --",
            "da Vinci mini w+",
            "da Vinci miniMaker"});
            this.PortNameBox.Location = new System.Drawing.Point(96, 42);
            this.PortNameBox.Name = "PortNameBox";
            this.PortNameBox.Size = new System.Drawing.Size(108, 21);
            this.PortNameBox.TabIndex = 1;
            this.PortNameBox.Text = "COM1";
            // 
            // ClosePort
            // 
            this.ClosePort.Location = new System.Drawing.Point(-38, -11);
            this.ClosePort.Name = "ClosePort";
            this.ClosePort.Size = new System.Drawing.Size(81, 25);
            this.ClosePort.TabIndex = 3;
            this.ClosePort.Text = "Apply";
            this.ClosePort.UseVisualStyleBackColor = true;
            this.ClosePort.Visible = false;
            this.ClosePort.Click += new System.EventHandler(this.ClosePort_Click);
            // 
            // OpenPort
            // 
            this.OpenPort.Location = new System.Drawing.Point(52, 31);
            this.OpenPort.Name = "OpenPort";
            this.OpenPort.Size = new System.Drawing.Size(81, 26);
            this.OpenPort.TabIndex = 0;
            this.OpenPort.Text = "Connect";
            this.OpenPort.UseVisualStyleBackColor = true;
            this.OpenPort.Click += new System.EventHandler(this.OpenPort_Click);
            // 
            // txtPrinter
            // 
            this.txtPrinter.BackColor = System.Drawing.SystemColors.Info;
            this.txtPrinter.Enabled = false;
            this.txtPrinter.Location = new System.Drawing.Point(12, 15);
            this.txtPrinter.Name = "txtPrinter";
            this.txtPrinter.ReadOnly = true;
            this.txtPrinter.Size = new System.Drawing.Size(119, 20);
            this.txtPrinter.TabIndex = 11;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtPrinter);
            this.groupBox1.Location = new System.Drawing.Point(219, 148);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(139, 44);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Printer";
            // 
            // txtVersion
            // 
            this.txtVersion.Enabled = false;
            this.txtVersion.Location = new System.Drawing.Point(12, 14);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(119, 20);
            this.txtVersion.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtVersion);
            this.groupBox2.Controls.Add(this.OpenPort);
            this.groupBox2.Controls.Add(this.ClosePort);
            this.groupBox2.Location = new System.Drawing.Point(222, 198);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(139, 47);
            this.groupBox2.TabIndex = 14;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Version";
            // 
            // btnStep2
            // 
            this.btnStep2.Location = new System.Drawing.Point(210, 197);
            this.btnStep2.Name = "btnStep2";
            this.btnStep2.Size = new System.Drawing.Size(145, 109);
            this.btnStep2.TabIndex = 10;
            this.btnStep2.Text = "Step2";
            this.btnStep2.UseVisualStyleBackColor = true;
            this.btnStep2.Visible = false;
            this.btnStep2.Click += new System.EventHandler(this.btnStep2_Click);
            // 
            // btnStep1
            // 
            this.btnStep1.Location = new System.Drawing.Point(17, 229);
            this.btnStep1.Name = "btnStep1";
            this.btnStep1.Size = new System.Drawing.Size(338, 42);
            this.btnStep1.TabIndex = 9;
            this.btnStep1.Text = "Upgrade";
            this.btnStep1.UseVisualStyleBackColor = true;
            this.btnStep1.Click += new System.EventHandler(this.btnStep1_Click);
            // 
            // lbl_PrinterModel
            // 
            this.lbl_PrinterModel.AutoSize = true;
            this.lbl_PrinterModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lbl_PrinterModel.Location = new System.Drawing.Point(18, 17);
            this.lbl_PrinterModel.Name = "lbl_PrinterModel";
            this.lbl_PrinterModel.Size = new System.Drawing.Size(105, 17);
            this.lbl_PrinterModel.TabIndex = 15;
            this.lbl_PrinterModel.Text = "Printer Name：";
            // 
            // lbl_SN
            // 
            this.lbl_SN.AutoSize = true;
            this.lbl_SN.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lbl_SN.Location = new System.Drawing.Point(18, 48);
            this.lbl_SN.Name = "lbl_SN";
            this.lbl_SN.Size = new System.Drawing.Size(87, 17);
            this.lbl_SN.TabIndex = 16;
            this.lbl_SN.Text = "Printer SN：";
            // 
            // txt_PrinterSN
            // 
            this.txt_PrinterSN.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.txt_PrinterSN.Location = new System.Drawing.Point(119, 46);
            this.txt_PrinterSN.Name = "txt_PrinterSN";
            this.txt_PrinterSN.Size = new System.Drawing.Size(202, 23);
            this.txt_PrinterSN.TabIndex = 17;
            this.txt_PrinterSN.TextChanged += new System.EventHandler(this.txt_PrinterSN_TextChanged);
            // 
            // lbl_Message
            // 
            this.lbl_Message.AutoSize = true;
            this.lbl_Message.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lbl_Message.ForeColor = System.Drawing.Color.Red;
            this.lbl_Message.Location = new System.Drawing.Point(19, 77);
            this.lbl_Message.Name = "lbl_Message";
            this.lbl_Message.Size = new System.Drawing.Size(324, 17);
            this.lbl_Message.TabIndex = 18;
            this.lbl_Message.Text = "                                                                               ";
            // 
            // cb_PrinterName
            // 
            this.cb_PrinterName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_PrinterName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.cb_PrinterName.FormattingEnabled = true;
            this.cb_PrinterName.Items.AddRange(new object[] {
            "da Vinci miniMaker",
            "da Vinci Mini w",
            "da Vinci mini w+",
            "da Vinci nano w",
            "da Vinci nano",
            "da Vinci Jr. 1.0"});
            this.cb_PrinterName.Location = new System.Drawing.Point(119, 14);
            this.cb_PrinterName.Name = "cb_PrinterName";
            this.cb_PrinterName.Size = new System.Drawing.Size(202, 24);
            this.cb_PrinterName.TabIndex = 19;
            // 
            // btn_Apply
            // 
            this.btn_Apply.Enabled = false;
            this.btn_Apply.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.btn_Apply.Location = new System.Drawing.Point(18, 102);
            this.btn_Apply.Name = "btn_Apply";
            this.btn_Apply.Size = new System.Drawing.Size(302, 39);
            this.btn_Apply.TabIndex = 20;
            this.btn_Apply.Text = "Apply and Generate Tool";
            this.btn_Apply.UseVisualStyleBackColor = true;
            this.btn_Apply.Click += new System.EventHandler(this.btn_Apply_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 147);
            this.Controls.Add(this.btn_Apply);
            this.Controls.Add(this.cb_PrinterName);
            this.Controls.Add(this.lbl_Message);
            this.Controls.Add(this.txt_PrinterSN);
            this.Controls.Add(this.lbl_SN);
            this.Controls.Add(this.lbl_PrinterModel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnStep2);
            this.Controls.Add(this.btnStep1);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Printer SN Update Apply";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBox3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// The form adds nothing to this container, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button ClosePort;
        private System.Windows.Forms.ComboBox BaudRateBox;
        /// <summary>
        /// The designer fills this box with placeholder items, but PortNameGet clears them and
        /// lists the system's serial ports instead.
        /// </summary>
        private System.Windows.Forms.ComboBox PortNameBox;
        private System.Windows.Forms.Button OpenPort;
        private System.Windows.Forms.TextBox txtPrinter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox txtVersion;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnStep2;
        private System.Windows.Forms.Button btnStep1;
        private System.Windows.Forms.Label lbl_PrinterModel;
        private System.Windows.Forms.Label lbl_SN;
        private System.Windows.Forms.TextBox txt_PrinterSN;
        private System.Windows.Forms.Label lbl_Message;
        private System.Windows.Forms.ComboBox cb_PrinterName;
        private System.Windows.Forms.Button btn_Apply;
        #endregion

    }
}
