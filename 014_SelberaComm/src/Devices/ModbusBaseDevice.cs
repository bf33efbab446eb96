/*
 * Sends Modbus requests and decodes their replies for a device reached through the base device's
 * communication client, which may be a serial port, TCP, UDP, USB or HID. Each public read or
 * write first builds a frame with one of the Build*Command methods. These parse the address
 * string, create the request with the current Station, and wrap it either in TCP framing with a
 * transaction id or in RTU framing, depending on ModBusType. The frame then passes through
 * Execute, which converts it to ASCII framing when needed, and through one of the OnExecute
 * methods. These hold ExecuteLock for the exchange and let AnalyseResult check the reply and cut
 * off its header. Typed reads and writes convert between values and register bytes through the
 * shared ByteTransform, so its DataFormat and string settings affect every typed call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO.Ports;
using Selbera.Comm;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Comm.Devices.ModBus;
using Selbera.IO.CP2110HID;

namespace Selbera.Comm.Devices {
	/// <summary>
	/// ModBusType is read both when a frame is built and when its reply is analysed. Changing it
	/// between the two makes AnalyseResult expect a different framing from the one that was sent.
	/// </summary>
	[Serializable]
	public class ModbusBaseDevice : BaseDevice{
	/// <summary>
	/// This is the default framing until ConstructDefaultInfo replaces it from the client's work
	/// mode. That method never picks ModbusAscii, so the ASCII paths in Execute and AnalyseResult
	/// run only when this property is set to ModbusAscii afterwards.
	/// </summary>
	protected ModBusType ModBusType { get; set; } = ModBusType.ModbusRTU;
	/// <summary>
	/// PLC一个地址的数据长度
	/// </summary>
	protected ushort WordLength { get; set; } = 1;
	/// <summary>
	/// This supplies the transaction id placed in TCP frames: each TCP build reads GetCurrentValue
	/// and casts it to ushort. RTU and ASCII frames do not use it.
	/// </summary>
	private SoftIncrementCount softIncrementCount = new SoftIncrementCount(65535, 0);
	private byte station = 0x01;
	/// <summary>
	/// This is the converter shared by all typed reads and writes. DataFormat and IsStringReverse
	/// are stored on it, so assigning a new instance through ByteTransform also replaces those
	/// settings.
	/// </summary>
	private ReverseWordTransform byteTransform = new ReverseWordTransform();
	/// <summary>
	/// This is passed to ModbusInfo.AnalysisReadAddress for every address string this class parses,
	/// for reads and writes alike.
	/// </summary>
	private Boolean isAddressStartWithZero = true;
	/// <summary>
	/// 创建一个ModbusOverTcpProtocol对象
	/// </summary>
	/// <param name="ipAddress"></param>
	/// <param name="port"></param>
	public ModbusBaseDevice(IPAddress ipAddress,int port,bool isConnectionOriented) : base(ipAddress,port,isConnectionOriented) {
		// Each constructor finishes with ConstructDefaultInfo, which reads CommInstance.Settings.
		// The base constructor must therefore have set up the communication client by this point.
		ConstructDefaultInfo();
	}
	/// <summary>
	/// 创建一个ModbusOverTcpProtocol对象
	/// </summary>
	/// <param name="ipAddress"></param>
	/// <param name="port"></param>
	public ModbusBaseDevice(IPAddress ipAddress,int port) : base(ipAddress, port) {
		ConstructDefaultInfo();
	}

	/// <summary>
	/// 创建一个ModbusOverSerialProtocol对象
	/// </summary>
	/// <param name="serialPortName"></param>
	/// <param name="baudrate"></param>
	/// <param name="databits"></param>
	/// <param name="stopBits"></param>
	/// <param name="parity"></param>
	public ModbusBaseDevice(string serialPortName,int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) {
		ConstructDefaultInfo();
	}

	/// <summary>
	/// 创建一个ModbusOverSerialProtocol对象
	/// </summary>
	/// <param name="serialPortName"></param>
	/// <param name="baudrate"></param>
	/// <param name="databits"></param>
	/// <param name="stopBits"></param>
	/// <param name="parity"></param>
	/// <param name="dtr"></param>
	/// <param name="rts"></param>
	/// <param name="handshake"></param>
	public ModbusBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity, bool dtr, bool rts, Handshake handshake) : base(serialPortName, baudrate, databits, stopBits, parity,dtr,rts,handshake) {
		ConstructDefaultInfo();
	}

	public ModbusBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting) : base(serialPortName, defaultDeviceCommSetting) {
		ConstructDefaultInfo();
	}

	public ModbusBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting, bool dtr, bool rts, Handshake handshake) : base(serialPortName, defaultDeviceCommSetting, dtr, rts, handshake) {
		ConstructDefaultInfo();
	}
	/// <summary>
	/// 创建一个ModbusOverHIDProtocol对象
	/// </summary>
	/// <param name="vid"></param>
	/// <param name="pid"></param>
	/// <param name="location"></param>
	public ModbusBaseDevice(UInt16 vid, UInt16 pid,string location) : base(vid, pid, location) {
		ConstructDefaultInfo();
	}

	/// <param name="settings"></param>
	public ModbusBaseDevice(CommSettings settings) : base(settings) {
		ConstructDefaultInfo();
	}

	/// <param name="commInstance"></param>
	public ModbusBaseDevice(ICommClient commInstance) : base(commInstance) {
		ConstructDefaultInfo();
	}

	/// <summary>
	/// Chooses the framing from the client's work mode. Serial port, UDP, USB and any unlisted mode
	/// get RTU framing; TCP and HID clients get TCP framing with its transaction header. The result
	/// decides both how the Build*Command methods pack frames and how AnalyseResult cuts replies.
	/// </summary>
	void ConstructDefaultInfo() {
		switch (CommInstance.Settings.WorkMode) {
			case CommMode.SerialPort:
				ModBusType = ModBusType.ModbusRTU;
				break;
			// HID clients get the same TCP framing as a TCP socket, not RTU framing with a CRC.
			case CommMode.ClientHID:
				ModBusType = ModBusType.ModbusTcp;
				break;
			case CommMode.ClientTcp:
				ModBusType = ModBusType.ModbusTcp;
				break;
			case CommMode.ClientUdp:
				ModBusType = ModBusType.ModbusRTU;
				break;
			case CommMode.ClientUsb:
				ModBusType = ModBusType.ModbusRTU;
				break;
			default:
				ModBusType = ModBusType.ModbusRTU;
				break;
		}
	}

	
	/// <summary>
	/// The getter returns the live instance, so its settings can be changed on it directly as well
	/// as through the DataFormat and IsStringReverse wrappers below.
	/// </summary>
	public ReverseWordTransform ByteTransform {
		get { return this.byteTransform; }
		set { this.byteTransform = value; }
	}
	/// <summary>
	/// This station number is handed to every ModbusAddress.Create* call made by the Build*Command
	/// methods.
	/// </summary>
	public byte Station {
		get { return this.station; }
		set { this.station = value; }
	}
	/// <summary>
	/// This value is read each time a command is built, so changing it affects the next address
	/// parsed, not frames already built.
	/// </summary>
	public bool AddressStartWithZero {
		get { return this.isAddressStartWithZero; }
		set { this.isAddressStartWithZero = value; }
	}
		/// <summary>
		/// 当前的PLC是否是按照字节反转的方式来解析的
		/// </summary>
		public DataFormat DataFormat {
		// This reads and writes the byte-order setting on the current ByteTransform, so it applies
		// to every multi-register typed read and write below.
		get { return ByteTransform.DataFormat; }
		set { ByteTransform.DataFormat = value; }
	}

	/// <summary>
	/// 字符串是否按照字来反转，该属性是针对字符串读写有效果，字节和字为单位的，针对字及以上的变量则会无变化地址
	/// </summary>
	public bool IsStringReverse {
		get { return ByteTransform.IsStringReverse; }
		set { ByteTransform.IsStringReverse = value; }
	}

	/// <summary>
	/// 构建成Modbus协议的ReadCoils指令
	/// </summary>
	/// <param name="address"></param>
	/// <param name="count"></param>
	/// <returns></returns>
		public iBinaryCommand BuildReadCoilCommand(string address, ushort count) {
		// Parses the address, asks the parsed ModbusAddress for a read-coils request for count
		// coils at the current Station, and packs it. TCP frames take a transaction id from
		// softIncrementCount. Every other mode, ModbusAscii included, gets RTU packing here, and
		// Execute later turns the RTU frame into ASCII.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateReadCoils(this.station, count), id);
			} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateReadCoils(this.station, count));
						}
		return new iBinaryCommand(commandData);
				}

	/// <summary>
	/// 构建成Modbus协议的ReadDiscrete指令
	/// </summary>
	/// <param name="address"></param>
	/// <param name="length"></param>
	/// <returns></returns>
	public iBinaryCommand BuildReadDiscreteCommand(string address, ushort length) {
		// Follows the same steps as BuildReadCoilCommand, but for discrete inputs; length counts
		// inputs, not bytes.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
					byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateReadDiscrete(this.station, length), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateReadDiscrete(this.station, length));
						}
		return new iBinaryCommand(commandData);
					}
						
	/// <summary>
	/// 构建成Modbus协议的读取寄存器的报文
	/// </summary>
	/// <param name="address">读取的地址</param>
	/// <param name="length">读取的数量</param>
	/// <returns>带有成功标识的Modbus报文</returns>
	public iBinaryCommand BuildReadRegisterCommand(string address, ushort length) {
		// length is a register count. Each 16-bit register comes back as two bytes, and the typed
		// reads below rely on that size.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateReadRegister(this.station, length), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateReadRegister(this.station, length));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 构建成Modbus协议的读取寄存器的报文
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="length">读取的数量</param>
	/// <returns>带有成功标识的Modbus报文</returns>
	private iBinaryCommand BuildReadRegisterCommand(ModbusAddress address, ushort length) {
		// Read uses this private overload for its chunks. It takes an already parsed address, so a
		// chunk offset added with AddressAdd does not have to be parsed again.
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(address.CreateReadRegister(this.station, length), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(address.CreateReadRegister(this.station, length));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 写一个线圈的指令
	/// </summary>
	/// <param name="address">线圈地址</param>
	/// <param name="value">线圈值</param>
	/// <returns>返回一个写入的Modbus报文</returns>
	public iBinaryCommand BuildWriteOneCoilCommand(string address, bool value) {
		// Coil writes also parse their address with AnalysisReadAddress, so reads and writes
		// accept the same address syntax and the same zero-based setting.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateWriteOneCoil(this.station, value), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateWriteOneCoil(this.station, value));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 写一个寄存器数据
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="data">寄存器数据</param>
	/// <returns>返回一个写入的Modbus报文</returns>
	public iBinaryCommand BuildWriteOneRegisterCommand(string address, byte[] data) {
		// data goes into the single-register request as given; WriteOneRegister passes the high
		// byte first.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateWriteOneRegister(Station, data), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateWriteOneRegister(Station, data));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 写一批的线圈数据
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="values">等待写入的数据</param>
	/// <returns>返回一个写入的Modbus报文</returns>
	public iBinaryCommand BuildWriteCoilCommand(string address, bool[] values) {
		// Builds one request from the whole values array, starting at the parsed address.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateWriteCoil(Station, values), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateWriteCoil(Station, values));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 写入寄存器的原子操作
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="values">等待写入的数据</param>
	/// <returns>返回一个写入的Modbus报文</returns>
	public iBinaryCommand BuildWriteRegisterCommand(string address, byte[] values) {
		// Every typed Write overload and the string writes end here. Even a single short therefore
		// goes out through this multi-register request, not through BuildWriteOneRegisterCommand.
		ModbusAddress modbusAddress = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		byte[] commandData;
		if (ModBusType == ModBusType.ModbusTcp) {
			ushort id = (ushort)softIncrementCount.GetCurrentValue();
			commandData = ModbusInfo.PackCommandToTcp(modbusAddress.CreateWriteRegister(Station, values), id);
		} else {
			commandData = ModbusInfo.PackCommandToRtu(modbusAddress.CreateWriteRegister(Station, values));
		}
		return new iBinaryCommand(commandData);
	}

	/// <summary>
	/// 负责和通讯设备交互
	/// </summary>
	/// <param name="cmd"></param>
	/// <returns></returns>
	public iResult Execute(iBinaryCommand cmd) {
		//打包
		if (ModBusType == ModBusType.ModbusAscii) {
			// AnalyseResult converts the sent frame back to recover the function code.
			byte[] newData = ModbusInfo.TransRtuToAsciiPackCommand(cmd.Data);
			// The ASCII frame is wrapped in a new command for sending; cmd itself is left as
			// built.
			return base.Execute(new iBinaryCommand(newData));
		} else {
			// TCP and RTU frames are already in wire form from the Build*Command methods and are
			// sent unchanged.
			return base.Execute(cmd);
		}
	}

	/// <summary>
	/// Runs one exchange under ExecuteLock and returns the payload that AnalyseResult leaves after
	/// its checks. The single iResult is kept in the response's list whether the exchange succeeds
	/// or fails, so callers can inspect the raw exchange.
	/// </summary>
	public iResponse<byte[]> OnExecute2(iBinaryCommand cmd) {
		lock (ExecuteLock) {
			List<iResult> results = new List<iResult>();

			// ReadModBusBase produces a null command when the function code is not 0x01, 0x02 or
			// 0x03. That case is reported as Fault6000 with an empty result list, and nothing is
			// sent.
			if (cmd == null) {
				return new iResponse<byte[]>(results, iErrorCode.Fault6000);
			}
			iResult result = Execute(cmd);
			results.Add(result);
			byte[] val = new byte[0];
			iErrorCode errCode = new iErrorCode();
			if (AnalyseResult(out val, out errCode, result)) {
				return new iResponse<byte[]>(results, val);
			} else {
				return new iResponse<byte[]>(results, errCode);
			}
		}
	}

	/// <summary>
	/// Runs the same exchange as OnExecute2, then turns the payload into a T with
	/// analyseReturnValue. A payload the handler rejects becomes Fault3001, while a failed exchange
	/// keeps the error code from AnalyseResult.
	/// </summary>
	public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iBinaryCommand cmd) {
		lock (ExecuteLock) {
			List<iResult> results = new List<iResult>();
			if (cmd == null) {
				return new iResponse<T> (results,iErrorCode.Fault6000);
			}
			iResult result = Execute(cmd);
			results.Add(result);
			byte[] retBytes = new byte[0];
			iErrorCode errCode = new iErrorCode();
			if (AnalyseResult(out retBytes, out errCode, result)) {
				T value;
				if (analyseReturnValue(retBytes,out value)) {
					return new iResponse<T>(results,value);
				} else {                                                                                //返回数据不对，产生一个错误;
					errCode = iErrorCode.Fault3001;
					return new iResponse<T>(results,errCode);
				}
			} else {             //出错的时候返回错误代码;
				return new iResponse<T>(results,errCode);
			}
		}
	}

	/// <summary>
	/// Used by the writes. The payload AnalyseResult leaves is dropped, and only success or the
	/// error code is returned.
	/// </summary>
	public iResponse OnExecute(iBinaryCommand cmd) {
		lock (ExecuteLock) {
			List<iResult> results = new List<iResult>();
			if (cmd == null) {
				return new iResponse (results,iErrorCode.Fault6000);
			}
			iResult result = Execute(cmd);
			results.Add(result);

			byte[] retBytes = new byte[0];
			iErrorCode errCode = new iErrorCode();
			if (AnalyseResult(out retBytes, out errCode, result)) {
				return new iResponse(results);
			} else {             //出错的时候返回错误代码;
				return new iResponse(results, errCode);
			}
		}
	}

	/// <summary>
	/// Works like the plain OnExecute but lets analyseReturnValue inspect the payload. A false
	/// result from it becomes Fault3002, which keeps it apart from the Fault3001 used by the
	/// generic overload.
	/// </summary>
	public iResponse OnExecute(AnalyseReturnValueHandler_Byte analyseReturnValue, iBinaryCommand cmd) {
		lock (ExecuteLock) {
			List<iResult> results = new List<iResult>();
			if (cmd == null) {
				return new iResponse(results, iErrorCode.Fault6000);
			}
			iResult result = Execute(cmd);
			results.Add(result);
			byte[] retBytes = new byte[0];
			iErrorCode errCode = new iErrorCode();
			if (AnalyseResult(out retBytes, out errCode, result)) {
				if (analyseReturnValue(retBytes)) {
					return new iResponse(results);
				} else {                                                                                //返回数据不对，产生一个错误;
					errCode = iErrorCode.Fault3002;
					return new iResponse(results, errCode);
				}
			} else {             //出错的时候返回错误代码;
				return new iResponse(results, errCode);
			}
		}
	}

	/// <summary>
	/// Checks a finished exchange and cuts the reply down to its data bytes, choosing offsets by
	/// ModBusType. Each of these gives false with an error code built from the reply: a reply too
	/// short for its framing, a Modbus exception reply, and, for RTU, a bad CRC or a different
	/// function code. On success, returnValue holds only the bytes after the header and, for RTU,
	/// before the CRC.
	/// </summary>
	protected Boolean AnalyseResult(out byte[] returnValue, out iErrorCode errCode, iResult result) {
		returnValue = new byte[0];
		errCode = new iErrorCode();
		if (result != null && result.IsCorrect) {
			if (ModBusType == ModBusType.ModbusAscii) {
				// Both frames are converted back to RTU layout so that the station, function code
				// and byte count sit at indexes 0, 1 and 2, as in the RTU branch.
				byte[] command = ModbusInfo.TransAsciiPackCommandToRtu(result.Command.Data);
				returnValue = ModbusInfo.TransAsciiPackCommandToRtu(result.Data);
				if (returnValue.Length < 3) {
					errCode = new iErrorCode(returnValue.Length.ToString(),"接收的数据长度太短："+3);
					return false;
				}

				// An exception reply sets the high bit of the request's function code, so a 0x03
				// request gets 0x83 back. Byte 2 then holds the exception code, which
				// GetDescriptionByErrorCode turns into text.
				if (command[1] + 128 == returnValue[1]) {
					errCode = new iErrorCode(returnValue[2].ToString(),ModbusInfo.GetDescriptionByErrorCode(returnValue[2]));
					return false;
				} else {
					// Keeps everything from index 3 on; unlike the RTU branch, nothing is removed
					// from the end here.
					if (returnValue.Length >= 3) {
						byte[] buffer = new byte[returnValue.Length - 3];
						Array.Copy(returnValue, 3, buffer, 0, buffer.Length);
						returnValue = buffer;
					}
				}
			} else if (ModBusType == ModBusType.ModbusTcp) {
				byte[] commandBase = result.Command.Data;
				returnValue = result.Data;
				// A TCP reply starts with a 7-byte header (transaction id, protocol id, length,
				// unit id). The function code is therefore at index 7 and the byte count or
				// exception code at index 8, which makes 9 bytes the least that can be checked.
				if (returnValue.Length < 9) {
					errCode = new iErrorCode(returnValue.Length.ToString(),"接收的数据长度太短："+9);
					return false;
				}

				// 06错误处理部分
				if (commandBase[7] + 128 == returnValue[7]) {
					// In an exception reply, index 7 holds the request's function code plus 128
					// and index 8 holds the exception code.
					errCode = new iErrorCode(returnValue[8].ToString(),ModbusInfo.GetDescriptionByErrorCode(returnValue[8]));;
					return false;
				} else {
					if (returnValue.Length >= 9) {
						// Drops the 9 header bytes: a 13-byte reply to a 2-register read leaves
						// its 4 data bytes. In write replies index 8 is not a byte count, and the
						// write callers do not use the bytes left over.
						byte[] buffer = new byte[returnValue.Length - 9];
						Array.Copy(returnValue, 9, buffer, 0, buffer.Length);
						returnValue = buffer;
					}
				}
			} else {
				// An RTU reply is laid out as station, function code, byte count, data, then a
				// two-byte CRC, so 5 bytes is the shortest frame accepted.
				byte[] commandBase = result.Command.Data;
				returnValue = result.Data;
				if (returnValue.Length < 5) {
					errCode = new iErrorCode(returnValue.Length.ToString(),"接收的数据长度太短："+5);
					return false;
				}
				// crc校验
				if (!SoftCRC16.CheckCRC16(returnValue)) {
					// The CRC is checked over the whole reply before any other byte is used, and
					// the error text carries the frame in hex.
					errCode = new iErrorCode((returnValue.Length > 2 ? returnValue[2] : returnValue[1]).ToString(),"Modbus的CRC校验检查失败"+SoftBasic.ByteToHexString(returnValue, ' '));
					return false;
				}
				// 06错误处理部分
				if (commandBase[1] + 128 == returnValue[1]) {
					// An exception reply is recognised here, as in the other branches, by the
					// request's function code plus 128 at index 1.
					errCode = new iErrorCode(returnValue[2].ToString(),ModbusInfo.GetDescriptionByErrorCode(returnValue[2]));
					return false;
				}
				// 01功能码报错
				if (commandBase[1] != returnValue[1]) {
					// A reply carrying a different function code is rejected even when its CRC is
					// good.
					errCode = new iErrorCode(returnValue[1].ToString(),"Receive Command Check Failed: ");
					return false;
				}

				if (returnValue.Length >= 3) {
					// Skips the 3 header bytes and leaves off the 2 CRC bytes. For example, a
					// 9-byte reply to a 2-register read (station, 0x03, 0x04, four data bytes,
					// CRC) yields bytes 3 to 6.
					byte[] buffer = new byte[returnValue.Length - 5];
					Array.Copy(returnValue, 3, buffer, 0, buffer.Length);
					returnValue = buffer;
				}
			}
			return true;
		} else {
			//返回此错误表示连接没有建立;
			errCode = iErrorCode.Fault0000;
			// Fault0000 covers both a null result and one the base exchange marked as not correct;
			// the reply is not inspected in either case.
			return false;
		}
	}
		#region BOOL Read-Write Supported By Modbus

		/// <summary>
		/// 读取单个的线圈信息
		/// </summary>
		/// <param name="address">起始地址</param>
		/// <returns>带有成功标识的结果数据对象</returns>
		protected iResponse<byte[]> ReadModBusBase(byte code, string address, ushort length) {
		iBinaryCommand command = null;
		// Only 0x01, 0x02 and 0x03 build a command. Any other code leaves command null, and
		// OnExecute2 then returns Fault6000.
		switch (code) {
			case 0x01: { command = BuildReadCoilCommand(address, length); break; }
			case 0x02: { command = BuildReadDiscreteCommand(address, length); break; }
			case 0x03: { command = BuildReadRegisterCommand(address, length); break; }
		}
		return OnExecute2(command);
	}

	/// <summary>
	/// 读取单个的线圈信息[重载]
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的结果数据对象</returns>
	protected iResponse<byte[]> ReadModBusBase(ModbusAddress address, ushort length) {
		// Always uses the register-read builder with the already parsed address.
		iBinaryCommand command = BuildReadRegisterCommand(address, length);
		return OnExecute2(command);
	}

	/// <summary>
	/// 读取线圈，需要指定起始地址
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <returns>带有成功标识的线圈对象</returns>
	public iResponse<bool> ReadCoil(string address) {
		// Reads one coil through the array overload and returns its first element. A failed read
		// keeps its error code and exchange list.
		var result = ReadCoil(address, 1);
		if (!result.IsCorrect) return new iResponse<bool>(result.Content,result.ErrorCode);

		return new iResponse<bool>(result.Content,result.Result[0]);
	}

	/// <summary>
	/// 批量的读取线圈，需要指定起始地址，读取长度
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的线圈对象</returns>
	public iResponse<bool[]> ReadCoil(string address, ushort length) {
		var read = ReadModBusBase(0x01, address, length);
		if (!read.IsCorrect) return new iResponse<bool[]>(read.Content, read.ErrorCode);

		// The reply packs eight coils per byte, so 10 coils arrive as 2 bytes. ByteToBoolArray is
		// given length so that only that many flags are taken from the bits.
		return new iResponse<bool[]>(read.Content, SoftBasic.ByteToBoolArray(read.Result, length));
	}

	/// <summary>
	///  读取线圈，需要指定起始地址
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <returns>带有成功标识的Bool数据</returns>
	public iResponse<bool> ReadDiscrete(string address) {
		var result = ReadDiscrete(address, 1);
		if (!result.IsCorrect) return new iResponse<bool>(result.Content, result.ErrorCode);

		return new iResponse<bool>(result.Content, result.Result[0]);
	}

	/// <summary>
	/// 批量的读取线圈，需要指定起始地址，读取长度
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的Bool数组</returns>
	public iResponse<bool[]> ReadDiscrete(string address, ushort length) {
		var read = ReadModBusBase(0x02, address, length);
		if (!read.IsCorrect) return new iResponse<bool[]>(read.Content,read.ErrorCode);

		// Discrete inputs also arrive eight per byte and are unpacked the same way as in ReadCoil.
		return new iResponse<bool[]>(read.Content, SoftBasic.ByteToBoolArray(read.Result, length));
	}


	/// <summary>
	/// 写单个寄存器数据，返回是否写入成功
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="high">高八位</param>
	/// <param name="low">低八位</param>
	/// <returns>返回一个写入的报文</returns>
	public iResponse WriteOneRegister(string address,byte high, byte low) {
		//命令;
		iBinaryCommand command = BuildWriteOneRegisterCommand(address, new byte[] { high, low });
		// This is a single-register write; AnalyseResult checks the reply, and its payload is
		// dropped.
		return OnExecute(command);
	}
	/// <summary>
	/// 返回是否写入成功
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="value">值</param>
	/// <returns>返回一个写入的报文</returns>
	public iResponse WriteOneRegister(string address, short value) {
		// BitConverter follows the machine's byte order. On a little-endian machine 0x1234 gives
		// {0x34, 0x12}, so buffer[1] is the high byte 0x12 and is passed first.
		byte[] buffer = BitConverter.GetBytes(value);
		return WriteOneRegister(address, buffer[1], buffer[0]);
	}
	
	public iResponse WriteOneRegister(string address, ushort value) {
		byte[] buffer = BitConverter.GetBytes(value);
		// Splits the value into bytes the same way as the short overload: buffer[1] is passed as
		// the high byte.
		return WriteOneRegister(address, buffer[1], buffer[0]);
	}

	/// <summary>
	/// 写入线圈数据，返回是否写入成功
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="value">值</param>
	/// <returns>返回是否写入成功</returns>
	public iResponse WriteCoil(string address, bool value) {
		// Sends a single-coil write, not a one-element multi-coil write.
		iBinaryCommand command = BuildWriteOneCoilCommand(address, value);
		return OnExecute(command);
	}

	/// <summary>
	/// 批量写入线圈数据，返回是否写入成功
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="values">数组值</param>
	/// <returns>返回是否写入成功</returns>
	public iResponse WriteCoil(string address, bool[] values) {
		iBinaryCommand command = BuildWriteCoilCommand(address, values);
		return OnExecute(command);
	}

	/// <summary>
	/// 批量写入线圈数据，返回是否写入成功
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="values">数组值</param>
	/// <returns>返回是否写入成功</returns>
	public iResponse Write(string address, bool[] values) {
		// This is an alias of WriteCoil, so bool[] writes go to coils, not registers.
		return WriteCoil(address, values);
	}
	#endregion

	#region 基础的字读写操作，支持的类型包括 byte[], bool, short[], ushort[], int[], uint[], long[], ulong[], float[], double[], string



	/// <summary>
	/// 从Modbus服务器批量读取寄存器的信息，需要指定起始地址，读取长度
	/// </summary>
	/// <param name="address">起始地址</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的byte[]数组</returns>
	public iResponse<byte[]> Read(string address, ushort length) {
		// The address is parsed once; each chunk below is reached by adding its offset to this
		// address instead of parsing the string again.
		ModbusAddress analysis = ModbusInfo.AnalysisReadAddress(address, this.isAddressStartWithZero);
		List<Selbera.Comm.Commander.iResult> results = new List<iResult>();
		List<byte> ret = new List<byte>();
		// Each chunk reads at most 120 registers, so 250 registers become reads of 120, 120 and 10
		// at offsets 0, 120 and 240. A length of 0 sends nothing and returns an empty array.
		for (ushort i = 0; i < length; i += (ushort)(120)) // 此处对超过120个数据的读取请求拆分成多次
		{
			ushort readLength = (ushort)Math.Min(length - i, 120);
			var read = ReadModBusBase(analysis.AddressAdd(i), readLength);
			// The first failing chunk is returned as is, so its response holds only that chunk's
			// exchange and no data from earlier chunks.
			if (!read.IsCorrect) {
				return read;
			}

			results.AddRange(read.Content);
			ret.AddRange(read.Result);
		}
		// On success, the data bytes of all chunks are joined in order and every exchange is kept
		// in results.
		return new iResponse<byte[]>(results,ret.ToArray());
	}
	/// <summary>
	/// 从Modbus服务器批量读取Int16[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的int16数组</returns>

	public iResponse<short> ReadInt16(string address) {
		// Reads one value through the array overload and takes its first element; the other
		// single-value reads below do the same.
		return ByteTransformHelper.GetResultFromArray(ReadInt16(address, 1));
	}

	public iResponse<short[]> ReadInt16(string address, ushort length) {
		// The register count is length times WordLength. With WordLength 1, ReadInt16(addr, 3)
		// reads 3 registers, or 6 bytes, which TransInt16 turns into 3 values in ByteTransform's
		// byte order.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength)), m => ByteTransform.TransInt16(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取UInt16[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的Uint16数组</returns>

	public iResponse<ushort> ReadUInt16(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadUInt16(address, 1));
	}

	public iResponse<ushort[]> ReadUInt16(string address, ushort length) {
		// Uses the same register count as ReadInt16; only the decoding differs.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength)), m => ByteTransform.TransUInt16(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取Int32[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的int数组</returns>

	public iResponse<int> ReadInt32(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadInt32(address, 1));
	}

	public iResponse<int[]> ReadInt32(string address, ushort length) {
		// Each 32-bit value takes two registers per WordLength unit. ReadInt32(addr, 3) reads 6
		// registers, or 12 bytes, and TransInt32 builds 3 values, using DataFormat for the word
		// order.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 2)), m => ByteTransform.TransInt32(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取UInt32[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的Uint32数组</returns>

	public iResponse<uint> ReadUInt32(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadUInt32(address, 1));
	}

	public iResponse<uint[]> ReadUInt32(string address, ushort length) {
		// Uses the same two-register size as ReadInt32, decoded as unsigned values.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 2)), m => ByteTransform.TransUInt32(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取float[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的float数组</returns>
	public iResponse<float> ReadFloat(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadFloat(address, 1));
	}

	public iResponse<float[]> ReadFloat(string address, ushort length) {
		// Uses the same register count as ReadInt32; TransSingle turns each 4 bytes into a float.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 2)), m => ByteTransform.TransSingle(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取Int64[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的Int64数组</returns>
	public iResponse<long> ReadInt64(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadInt64(address, 1));
	}

	public iResponse<long[]> ReadInt64(string address, ushort length) {
		// 64-bit values take four registers each, so ReadInt64(addr, 2) reads 8 registers, or 16
		// bytes.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 4)), m => ByteTransform.TransInt64(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取UInt64[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的UInt64数组</returns>
	public iResponse<ulong> ReadUInt64(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadUInt64(address, 1));
	}

	public iResponse<ulong[]> ReadUInt64(string address, ushort length) {
		// Uses the same four-register size as ReadInt64, decoded as unsigned values.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 4)), m => ByteTransform.TransUInt64(m, 0, length));
	}

	/// <summary>
	/// 从Modbus服务器批量读取Double[]数组，需要指定起始地址，读取长度，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">数量</param>
	/// <returns>带有成功标识的double数组</returns>
	public iResponse<double> ReadDouble(string address) {
		return ByteTransformHelper.GetResultFromArray(ReadDouble(address, 1));
	}

	public iResponse<double[]> ReadDouble(string address, ushort length) {
		// Uses the same four-register size as ReadInt64, decoded by TransDouble.
		return ByteTransformHelper.GetResultFromBytes(Read(address, (ushort)(length * this.WordLength * 4)), m => ByteTransform.TransDouble(m, 0, length));
	}


	/// <summary>
	/// 读取字符串数据，编码为ASCII，需要指定起始地址
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="length">读取长度</param>
	/// <returns>带有成功标识的string数据</returns>
	public iResponse<string> ReadString(string address, ushort length) {
		// length counts registers, not characters: length 5 reads 10 bytes, and every returned
		// byte is passed to TransString as ASCII.
		return ByteTransformHelper.GetResultFromBytes(Read(address, length), m => ByteTransform.TransString(m, 0, m.Length, Encoding.ASCII));
	}
	#endregion

	#region Write Base

	/// <summary>
	/// 向PLC中写各种类型的数据，地址可以为 "100", "x=3;100", "s=2;100"，其中x四站号，s为地址偏移量，类型规定：bool,bool[],short,short[],ushort,ushort[],int,int[],long,long[],ulong,ulong[],float,float[],double,double[],byte[],string
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="value">写入值</param>
	/// <returns>是否写入成功</returns>

	public iResponse Write(string address, byte[] value) {
		// Sends the bytes as given in one multi-register request; there is no single-register
		// shortcut here.
		iBinaryCommand command = BuildWriteRegisterCommand(address, value);
		return OnExecute(command);
	}

	public virtual iResponse Write(string address, short[] values) {
		// TransByte turns the array into register bytes in ByteTransform's byte order before the
		// write.
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, short value) {
		// A single value is wrapped in a one-element array, so it still goes out as a
		// multi-register write, not through WriteOneRegister. The other single-value overloads
		// follow the same pattern.
		return Write(address, new short[] { value });
	}

	public virtual iResponse Write(string address, ushort[] values) {
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, ushort value) {
		return Write(address, new ushort[] { value });
	}

	public virtual iResponse Write(string address, int[] values) {
		// Each int becomes 4 bytes, two registers, laid out according to DataFormat.
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, int value) {
		return Write(address, new int[] { value });
	}

	public virtual iResponse Write(string address, uint[] values) {
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, uint value) {
		return Write(address, new uint[] { value });
	}

	public virtual iResponse Write(string address, float[] values) {
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, float value) {
		return Write(address, new float[] { value });
	}

	public virtual iResponse Write(string address, long[] values) {
		// Each long becomes 8 bytes, four registers, laid out according to DataFormat.
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, long value) {
		return Write(address, new long[] { value });
	}

	public virtual iResponse Write(string address, ulong[] values) {
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, ulong value) {
		return Write(address, new ulong[] { value });
	}

	public virtual iResponse Write(string address, double[] values) {
		return Write(address, ByteTransform.TransByte(values));
	}

	public virtual iResponse Write(string address, double value) {
		return Write(address, new double[] { value });
	}

	/// <summary>
	/// 返回读取成功与否及通讯结果的结果对象
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="value">写入值</param>
	/// <returns>是否写入成功</returns>

	public virtual iResponse Write(string address, string value) {
		byte[] temp = ByteTransform.TransByte(value, Encoding.ASCII); // 按照字符串的ASCII格式进行编码
		if (this.WordLength == 1) temp = SoftBasic.ArrayExpandToLengthEven<byte>(temp); // 如果是字写入的话，要保证数据长度为偶数
		// For example, "ABC" encodes to 3 bytes and is padded to 4, filling two registers.
		return Write(address, temp);
	}

	/// <summary>
	/// 向PLC中写入字符串，返回读取成功与否及通讯结果的结果对象，超出截取，不够补零
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="value">写入值</param>
	/// <param name="length">指定的写入长度</param>
	/// <returns>是否写入成功</returns>

	public virtual iResponse Write(string address, string value, int length) {
		byte[] temp = ByteTransform.TransByte(value, Encoding.ASCII); // 按照字符串的ASCII格式进行编码
		if (this.WordLength == 1) temp = SoftBasic.ArrayExpandToLengthEven<byte>(temp); // 如果是字写入的话，要保证数据长度为偶数
		temp = SoftBasic.ArrayExpandToLength<byte>(temp, length); // 进行数组长度扩充
		// length is a byte count here, not a register count. By the rule in the summary, "AB" with
		// length 6 becomes 6 bytes, three registers.
		return Write(address, temp);
	}

	/// <summary>
	/// 返回读取成功与否及通讯结果的结果对象
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="value">写入值</param>
	/// <returns>是否写入成功</returns>

	public virtual iResponse WriteUnicodeString(string address, string value) {
		// Encoding.Unicode is UTF-16 little-endian with two bytes per character, so the byte count
		// is always even and no padding step is needed.
		byte[] temp = ByteTransform.TransByte(value, Encoding.Unicode); // 按照字符串的Unicode格式进行编码
		return Write(address, temp);
	}

	/// <summary>
	/// 向PLC中写入字符串，返回读取成功与否及通讯结果的结果对象，超出截取，不够补零
	/// </summary>
	/// <param name="address">起始地址，格式为 "[x=]:[s=]address"</param>
	/// <param name="value">写入值</param>
	/// <param name="length">指定的写入长度</param>
	/// <returns>是否写入成功</returns>

	public virtual iResponse WriteUnicodeString(string address, string value, int length) {
		byte[] temp = ByteTransform.TransByte(value, Encoding.Unicode); // 按照字符串的Unicode格式进行编码
		temp = SoftBasic.ArrayExpandToLength<byte>(temp, length * 2); // 进行数组长度扩充
		// length counts characters, which is why it is doubled: "ab" with length 5 becomes 10
		// bytes, five registers.
		return Write(address, temp);
	}
	#endregion
}
}
