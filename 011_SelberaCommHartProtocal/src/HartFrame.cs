using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// 
    /// the state of receiving finite state machine.
    /// 
    /// </summary>
    internal enum RCVState { 
        /// <summary>
        /// The states follow the order in which bytes arrive: preambles, delimiter, address,
        /// expansion bytes, command, byte count, two status bytes on responses, data and checksum.
        /// </summary>
        RCV_PRE, RCV_START, RCV_ADDR, 
        RCV_EXPBYTES, RCV_CMD, RCV_BCNT, 
        RCV_STATE, RCV_DATA, RCV_CHK };
    /// <summary>
    /// 
    /// the frame type.
    /// 
    /// </summary>
    internal enum Frame { 
        /// <summary>
        /// This classification is only used as a local value inside Parse and is never stored on
        /// the frame.
        /// </summary>
        IS_UNKNOWN, //!< Hart rev 7
        IS_REQUEST, //!< Request from master
        IS_RESPONSE, //!< Response from slave
        IS_REPM_B, //!< Response from primary master(updated burst message)
        IS_RESM_B, //!< Response from secondary master(updated burst message)
        IS_BURST, //!< Burst message
        IS_PM, //!< Request from primary master
        IS_SM, //!< Request from seconday master
        IS_REPM, //!< Response from primary master
        IS_RESM, //!< Response from secondary master
        IS_BTOPM, //!< Burst message from slave to primary master
        IS_BTOSM //!< Burst message from slave to secondary master
    };

    /// <summary>
    /// 
    /// HartFrame class is the container of a frame, even you can construct you hart frame by
    /// using it.
    /// 
    /// </summary>
    public class HartFrame
    {
        #region 构造器
        /// <summary>
        /// 
        /// Constructor. Build a empty HartFrame.
        /// 
        /// </summary>
        public HartFrame()
        {

        }

        /// <summary>
        /// 
        /// This constructor creates a short form of request frame for reading polling address response.
        /// 
        /// </summary>
        /// <param name="address"></param>
        public HartFrame(byte address)
        {
            this.Preambles = 6;
            // 0x02 is a master request with a one-byte short address. Command 0 with no data polls
            // for identity.
            this.Delimiter = 0x02;
            this.Address = new byte[] { address };
            this.Command = 0;
            this.Data = null;
            this.ByteCount = 0;
        }

        /// <summary>
        /// 
        /// this constructor creates a long form of request frame with input parameters.
        /// 
        /// <param name="num_preamble">the number of preambles.</param>
        /// <para name="address">the address of frame.</para>
        /// <para name="command">the command of frame.</para>
        /// <para name="data">the data of frame.</para>
        /// </summary>
        public HartFrame(byte num_preamble, byte[] address, byte command, byte[] data)
        {
            this.Preambles = num_preamble;
            // 0x82 sets the long-address bit 0x80 on the request type 0x02. The address array is
            // stored by reference.
            this.Delimiter = 0x82;
            this.Address = address;
            this.Command = command;
            this.Data = data;
            if (data == null) this.ByteCount = 0;
            else this.ByteCount = (byte)data.Length;
        }
        #endregion

        #region 字段属性
        /// <summary>
        /// the number of preambles.
        /// </summary>
        private byte _Preambles = 6;
        /// <summary>
        /// the number of preambles.
        /// </summary>
        public byte Preambles
        {
            get { return this._Preambles; }
            set { _Preambles = value; }
        }

        /// <summary>
        /// the delimiter.
        /// </summary>
        private byte _Delimiter = 0;
        /// <summary>
        /// the delimiter.
        /// </summary>
        public byte Delimiter
        {
            get { return this._Delimiter; }
            set { _Delimiter = value; }
        }

        /// <summary>
        /// the address number of frame.
        /// </summary>
        private byte[] _Address = null;
        /// <summary>
        /// the address number of frame.
        /// </summary>
        public byte[] Address
        {
            get { return this._Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// the expand bytes number of frame.
        /// </summary>
        private byte[] _ExpBytes = null;
        /// <summary>
        /// the expand bytes number of frame.
        /// </summary>
        public byte[] ExpBytes
        {
            get { return this._ExpBytes; }
            set { _ExpBytes = value; }
        }
        /// <summary>
        /// the Hart command.
        /// </summary>
        private byte _Command = 0;
        /// <summary>
        /// the Hart command.
        /// </summary>
        public byte Command
        {
            get { return this._Command; }
            set { this._Command = value; }
        }

        private byte _ByteCount = 0;
        public byte ByteCount
        {
            get { return this._ByteCount; }
            set { this._ByteCount = value; }
        }
        /// <summary>
        /// Request frames (type 0x02) count every byte as data. Other types start with two status
        /// bytes, so a ByteCount of 26 leaves 24 data bytes.
        /// </summary>
        public byte DataCount
        {
            get
            {
                // Parse drops non-request frames whose ByteCount is below 2, so a parsed frame
                // does not go below zero here.
                if ((Delimiter & HartFrame.DELIMITER_FRAMETYPE_BIT) == 0x02)
                    return this.ByteCount;
                else
                    return (byte)(this.ByteCount - 2);
            }
        }
        /// <summary>
        /// the status of response frame;
        /// </summary>
        private byte[] _Status = null;
        /// <summary>
        /// the status of response frame;
        /// </summary>
        public byte[] Status
        {
            get { return this._Status; }
            set { this._Status = value; }
        }
        public bool IsCommStatus
        {
            get
            {
                // Status is only filled for response and burst frames. On a request it is null and
                // this throws.
                return ((this._Status[0] & 0x80) == 0x80);
            }
        }
        public byte ResponseCode
        {
            get
            {
                // When the high bit of the first status byte is set, the byte holds
                // communication-error flags. The response code is then reported as 0.
                if ((this._Status[0] & 0x80) == 0) return (byte)(this._Status[0] & 0x7f);
                //Hart7 communication status, undefined is equal to command status "no error".
                else return 0x00;
            }
        }
        private byte[] _Data = null;
        public byte[] Data
        {
            get { return this._Data; }
            set { this._Data = value; }
        }

        private bool _IsCheckCalculated = false;
        private byte _Check = 0;
        public byte Check
        {
            get
            {
                // The checksum is computed once by ToBuffer and then cached. Later changes to the
                // fields do not update it until ToBuffer runs again.
                if (!_IsCheckCalculated)
                {
                    // If ToBuffer returns null because Address or Data is missing, Check stays 0.
                    ToBuffer();
                }
                return this._Check;
            }
            private set
            {
                this._Check = value;
                this._IsCheckCalculated = true;
            }
        }

        public bool IsBurst
        {
            get
            {
                // Only the type bits are compared, so short and long burst frames are both treated
                // as burst.
                if ((this.Delimiter & 0x1f) == 0x01)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region const bytes
        /// <summary>
        /// This bit of delimiter indicats the length type of frame address.
        /// </summary>
        private static readonly byte DELIMITER_ADDRTYPE_BIT = 0x80;
        /// <summary>
        /// This bits of delimiter indicats the expand bytes number or expand type.
        /// </summary>
        private static readonly byte DELIMITER_EXPBYTES_BIT = 0x60;
        /// <summary>
        /// This bits of delimiter indicats the frame type: burst, request, response.
        /// </summary>
        private static readonly byte DELIMITER_FRAMETYPE_BIT = 0x07;
        /// <summary>
        /// This bit of frame address indicates the frame is from a master or a slave: 1 for master, 0 for slave.
        /// </summary>
        private static readonly byte ADDR_MASTER_BIT = 0x80;
        /// <summary>
        /// This bit of frame address indicates the frame is a burst response if user is master: 1 for master, 0 for slave.
        /// </summary>
        private static readonly byte ADDR_BURST_BIT = 0x40;
        


        /// <summary>
        /// This is the maxmum length of a frame.
        /// </summary>
        public static readonly int MAX_FRAME_LEN = 348;
        /// <summary>
        /// This is the minumum length of a frame.
        /// </summary>
        public static readonly int MIN_FRAME_LEN = 5;

        private const byte MAX_DATA_LEN = 253;

        #endregion

        #region 方法

        /// <summary>
        /// 
        /// One buffer can has more than one hart frame struct, but I only consider 
        /// the first one.
        /// 
        /// </summary>
        /// <param name="rcvBuff">received buffer data.</param>
        /// <param name="startIdx">the start index to search.</param>
        /// <returns>If parsing sucessfully, the frame, otherwise null.</returns>
        public static HartFrame Parse(byte[] rcvBuff, int startIdx)
        {
            #region 变量定义
            int i;  //Index for parsing
            byte tmp, parity_cal = 0;
            RCVState state = RCVState.RCV_PRE;
            byte pre_cnt = 0;
            Frame frame_type = Frame.IS_UNKNOWN;
            byte rd_byte_num = 0;
            byte rcv_end = 0;//if read all bytes or time out or state machine reset will be 1.
            bool isBreak = false;
            //define return variable
            HartFrame frame = null;
            #endregion
            #region 检查函数参数
            // A null buffer returns null. A startIdx at or past the end also returns null, because
            // the loop never runs.
            if (rcvBuff == null)
            {
                return frame;
            }
            int length = rcvBuff.Length;
            #endregion
            //start to parse frame
            for (i = startIdx; i < length; i++)
            {
                tmp = rcvBuff[i];
                switch (state)
                {
                    case RCVState.RCV_PRE:  //looking for the first preamble.
                        // The first 0xFF opens a new frame. Bytes before it are skipped.
                        if (pre_cnt == 0 && tmp == 0xFF)
                        {
                            pre_cnt = 1;
                            state = RCVState.RCV_START;
                            frame = new HartFrame();	//Allocate new frame
                        }
                        break;

                    case RCVState.RCV_START:	// to distinguish preamble and delimiter
                        if (tmp == 0xFF)
                        {
                            pre_cnt++;	// Add new preamble
                        }
                        else
                        {
                            // At least two preambles are required. The first one was already
                            // counted in RCV_PRE.
                            if (pre_cnt < 2)	// Number of preambles < 2
                            {
                                // Preambles number must be >= 2. Go to begining.
                                state = RCVState.RCV_PRE;	// Go to start state
                                pre_cnt = 0;
                                // Once fewer than MIN_FRAME_LEN bytes remain, no complete frame
                                // can follow, so the search stops.
                                if ((i + HartFrame.MIN_FRAME_LEN) > length)
                                    isBreak = true;
                                break;
                            }
                            //HART 7 added a "Primary Slave" into frame type definitions. Compound preamble bit 5.
                            frame_type = Frame.IS_UNKNOWN;
                            frame.Preambles = pre_cnt;
                            parity_cal = 0x00;	// Initialise parity
                            frame.Delimiter = tmp;	// Get delimiter value
                            parity_cal ^= tmp;		//	Update parity
                            // The long-address and expansion bits are masked off before the type
                            // check. Only 0x01, 0x02 and 0x06 in the low five bits are accepted, and
                            // anything else restarts the preamble search.
                            tmp &= 0x1F;
                            switch (tmp)
                            {
                                case 0x01:
                                case 0x02:
                                case 0x06:
                                    if (tmp == 0x01) frame_type = Frame.IS_BURST;
                                    if (tmp == 0x02) frame_type = Frame.IS_REQUEST;
                                    if (tmp == 0x06) frame_type = Frame.IS_RESPONSE;
                                    state = RCVState.RCV_ADDR;
                                    rd_byte_num = 0;
                                    break;
                                default:	//If frame start is not master or slave or response/burst response go to preamble
                                    state = RCVState.RCV_PRE;	// Go to preamble state
                                    pre_cnt = 0;
                                    if ((i + HartFrame.MIN_FRAME_LEN) > length)
                                        isBreak = true;
                                    break;
                            }
                        }
                        break;
                    case RCVState.RCV_ADDR:	// Receive address
                        pre_cnt = 0;
                        // A long address is 5 bytes and a short address is 1. The address array is
                        // allocated on its first byte.
                        if ((frame.Delimiter & HartFrame.DELIMITER_ADDRTYPE_BIT) == 0x80)	// If long frame
                        {
                            if (frame.Address == null) frame.Address = new byte[5];
                            frame.Address[rd_byte_num] = tmp;
                            parity_cal ^= tmp;
                            rd_byte_num++;
                            if (rd_byte_num == 5)
                            {
                                if ((frame.Delimiter & HartFrame.DELIMITER_EXPBYTES_BIT) != 0)
                                    state = RCVState.RCV_EXPBYTES;
                                else
                                    state = RCVState.RCV_CMD;	// Change state to receive command
                                rd_byte_num = 0;	// Reset byte number
                            }
                        }
                        else	// Else, if frame short
                        {
                            if (frame.Address == null) frame.Address = new byte[1];
                            frame.Address[0] = tmp;
                            parity_cal ^= tmp;
                            if ((frame.Delimiter & HartFrame.DELIMITER_EXPBYTES_BIT) != 0)
                                state = RCVState.RCV_EXPBYTES;
                            else
                                state = RCVState.RCV_CMD;	// Change state to receive command
                            rd_byte_num = 0;	// Reset byte number
                        }
                        //MTOX (master to other stations request) or XTOM (other station to master response)
                        if (state == RCVState.RCV_CMD || state == RCVState.RCV_EXPBYTES)
                        {
                            // The sub-type comes from the master bit (0x80) and, on responses, the
                            // burst bit (0x40) of the first address byte.
                            switch (frame_type)
                            {
                                case Frame.IS_BURST:
                                    if ((frame.Address[0] & ADDR_MASTER_BIT) == 0x80)
                                    {
                                        frame_type = Frame.IS_BTOPM;
                                    }
                                    else
                                    {
                                        frame_type = Frame.IS_BTOSM;
                                    }
                                    break;
                                case Frame.IS_REQUEST:
                                    if ((frame.Address[0] & HartFrame.ADDR_MASTER_BIT) == 0x80)
                                    {
                                        frame_type = Frame.IS_PM;
                                    }
                                    else
                                    {
                                        frame_type = Frame.IS_SM;
                                    }
                                    break;
                                case Frame.IS_RESPONSE:
                                    if ((frame.Address[0] & HartFrame.ADDR_MASTER_BIT) == 0x80)
                                    {
                                        if ((frame.Address[0] & HartFrame.ADDR_BURST_BIT) == 0x40)
                                            frame_type = Frame.IS_REPM_B;
                                        else
                                            frame_type = Frame.IS_REPM;
                                    }
                                    else
                                    {
                                        if ((frame.Address[0] & 0x40) == 0x40)
                                            frame_type = Frame.IS_RESM_B;
                                        else
                                            frame_type = Frame.IS_RESM;
                                    }
                                    break;
                            }
                        }
                        break;
                    case RCVState.RCV_EXPBYTES:
                        pre_cnt = 0;
                        // Bits 5 and 6 of the delimiter give 0 to 3 expansion bytes.
                        byte exp_byte_num = (byte)((frame.Delimiter & HartFrame.DELIMITER_EXPBYTES_BIT) >> 5);
                        if (frame.ExpBytes == null) frame.ExpBytes = new byte[exp_byte_num];
                        frame.ExpBytes[rd_byte_num] = tmp;
                        parity_cal ^= tmp;
                        rd_byte_num++;
                        if (exp_byte_num == rd_byte_num)
                        {
                            state = RCVState.RCV_CMD;
                        }
                        break;
                    case RCVState.RCV_CMD:
                        pre_cnt = 0;
                        frame.Command = tmp;
                        parity_cal ^= tmp;
                        state = RCVState.RCV_BCNT;
                        break;

                    case RCVState.RCV_BCNT:
                        pre_cnt = 0;
                        frame.ByteCount = tmp;
                        parity_cal ^= tmp;
                        if (frame.ByteCount > 255)	// No space for allocating Data, byte cnt is over Max limit.
                        {
                            state = RCVState.RCV_PRE;	// Go to preamble state
                            pre_cnt = 0;
                            if ((i + HartFrame.MIN_FRAME_LEN) > length)
                                isBreak = true;
                        }
                        else
                        {
                            // Requests carry no status bytes. A request with ByteCount 0 goes
                            // straight to the checksum.
                            if ((frame.Delimiter & HartFrame.DELIMITER_FRAMETYPE_BIT) == 0x02)
                            {
                                if (frame.ByteCount == 0) //In From 7, burst response command no response, so byte count is zero.
                                {
                                    state = RCVState.RCV_CHK;	// Go to receive checksum state;
                                }
                                else
                                {
                                    state = RCVState.RCV_DATA;	// to RCV_DATA state
                                }
                            }
                            else
                            {
                                // Responses and bursts need room for two status bytes, so a count
                                // of 0 or 1 drops the frame.
                                if (frame.ByteCount < 2)
                                {
                                    state = RCVState.RCV_PRE;	// Go to preamble state
                                    pre_cnt = 0;
                                    if ((i + HartFrame.MIN_FRAME_LEN) > length)
                                        isBreak = true;
                                }
                                else
                                {
                                    state = RCVState.RCV_STATE;	// to RCV_STATE state
                                }
                            }
                            rd_byte_num = 0;
                        }
                        break;

                    case RCVState.RCV_STATE:
                        pre_cnt = 0;
                        if (frame.Status==null) frame.Status=new byte[2];
                        frame.Status[rd_byte_num] = tmp;
                        parity_cal ^= tmp;
                        rd_byte_num++;
                        if (rd_byte_num == 2)
                        {
                            // A ByteCount of 2 means status only. Data then stays null.
                            if (frame.ByteCount == 2)
                            {
                                state = RCVState.RCV_CHK;
                            }
                            else
                            {
                                rd_byte_num = 0; //for RCV_DATA read
                                state = RCVState.RCV_DATA;
                            }
                        }
                        break;

                    case RCVState.RCV_DATA:
                        pre_cnt = 0;
                        // Data is sized from DataCount. For example, a response with ByteCount 26
                        // gets 24 bytes.
                        if (frame.Data == null) frame.Data = new byte[frame.DataCount];
                        frame.Data[rd_byte_num] = tmp;
                        parity_cal ^= tmp;
                        rd_byte_num++;
                        if (rd_byte_num >= frame.DataCount)
                        {
                            rd_byte_num = 0;	// Reset byte number
                            state = RCVState.RCV_CHK;	// Change to receive checksum state
                        }
                        break;
                    case RCVState.RCV_CHK:
                        // The private setter marks the checksum as calculated, so the received
                        // byte is kept and is not recomputed later.
                        frame.Check = tmp;
                        // Wait for other frames.
                        state = RCVState.RCV_PRE;
                        // The parity covers the delimiter through the last data byte and excludes
                        // the preambles.
                        if (frame.Check == parity_cal)
                        {
                            rcv_end = 1;
                        }
                        else
                        {
                            rcv_end = 0;
                        }
                        pre_cnt = 0;
                        // Parsing stops at the first checksum byte reached. A mismatch returns
                        // null even if a valid frame follows later in the buffer.
                        isBreak = true;
                        break;
                    default:
                        state = RCVState.RCV_PRE;	// Go to preamble state
                        frame_type = Frame.IS_UNKNOWN;
                        pre_cnt = 0;
                        break;
                }
                if (isBreak)
                    break;
            }
            // Check frame array variable begin
            if (rcv_end == 1)
            {
                // A frame is returned only when its checksum matched. A buffer that ends mid-frame
                // gives null.
                return frame;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// Convert the contents of this IO_FRAM structure to a bytes array.
        /// 
        /// </summary>
        /// <returns>the array of bytes</returns>
        public byte[] ToBuffer()
        {
            // Null is returned when there is no address, or when ByteCount promises data but Data
            // is null.
            if (this.Address == null || (this.ByteCount != 0 && this.Data == null))
                return null;

            byte j = 0, num_preambles = 0;
            byte checksum = 0;

            int i;

            System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>(HartFrame.MAX_FRAME_LEN);

            // Counts outside 2 to 20 are sent as 20 preambles. For example, 0 becomes 20.
            if (this.Preambles < 2 || this.Preambles > 20)
                num_preambles = 20;
            else
                num_preambles = this.Preambles;

            for (j = 0; j < num_preambles; j++)
                bytes.Add(0xFF);

            // With a long address, the first address byte is written with its top two bits
            // cleared, so master and burst flags from a parsed frame are not sent back.
            bytes.Add(this.Delimiter);

            // delimiter		
            if ((this.Delimiter & DELIMITER_ADDRTYPE_BIT) == 0x80)
            {
                // Long Frame				
                for (j = 0; j < 5; j++)
                    if (j == 0)
                        bytes.Add((byte)(this.Address[j] & 0x3F)); // clear primary master secondary master bits 
                    else
                        bytes.Add(this.Address[j]);
            }
            else
            {
                // A short address of 16 or more is sent as 0. That includes one that still carries
                // the master or burst bits.
                if (this.Address[0] < 16) bytes.Add(this.Address[0]);
                else bytes.Add(0);
            }
            bytes.Add(this.Command);
            bytes.Add(this.ByteCount);
            // Only response-type frames write the two status bytes, and Status must then be set.
            if ((byte)(Delimiter & DELIMITER_FRAMETYPE_BIT) == 0x06)
            {
                bytes.Add(this.Status[0]);
                bytes.Add(this.Status[1]);
            }
            // ByteCount is written as stored and is not derived from Data.Length.
            if (this.Data != null)
                bytes.AddRange(this.Data);
            // The checksum starts after the preambles. For a short poll of address 0 (02 00 00 00)
            // it is 0x02, giving an 11-byte frame with 6 preambles.
            for (i = num_preambles; i < bytes.Count; i++)
                checksum ^= bytes[i];

            this.Check = checksum;

            bytes.Add(checksum);

            return bytes.ToArray();
        }


        #endregion

    }
}
