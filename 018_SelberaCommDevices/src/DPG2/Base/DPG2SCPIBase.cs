/*
 * Sets up a DPG2 device driven by SCPI text commands. Every constructor hands its transport to the
 * echo base device and then applies the same defaults: newline-terminated commands, UTF-8 text and
 * a 400 KB write buffer. Query methods send a fixed command through OnExecute. They either return
 * the reply as it is or parse it with a lambda that picks one field out of a delimited reply. The
 * version queries also pass their own policy. The reboot command goes through ExetuteNonQuery, and
 * its single result is wrapped into an iResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO.Ports;

using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.DPG2;

namespace Selbera.Comm.Devices.DPG2.Base
{
    /// <summary>
    /// 由于DPG2的设计为复合性SCPI指令设计，无法遵照内存SCPI基类的单一的输入和输入返回值的作为返回。
    /// </summary>
    public class DPG2SCPIBase : SCPI_ECHO_BaseDevice
    {
        public DPG2SCPIBase(IPAddress ipAddress, Int32 port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 38400, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(UInt16 vid, UInt16 pid, String location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPG2SCPIBase(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after every base constructor, so these values replace whatever the base set. Policy
        /// is built from CmdPostfixs, so the postfix has to be assigned before it.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            Name = "ConST221";
            SN = String.Empty;
            Tag = new Object();
            CmdPostfixs = new char[] { '\n' };
            Policy = new iPolicy(2000, 100, 1, CmdPostfixs);
            RetryCount = 0;
            RetryTimeSpan = 300;

            //由于是基于非标准的SCPI指令，因此需要定制声明
            CommInstance.Settings.Encoding = Encoding.UTF8;

            //如果需要从文件系统更新内存，则更改缓存大小
            CommInstance.Settings.WriteBufferSize = 1024 * 400;
            // Hands the edited Settings back to the comm instance, so that the encoding and buffer
            // changes above are passed through SetCommSettings rather than only changed on the
            // object.
            CommInstance.SetCommSettings(this.CommInstance.Settings);

        }

        #region DPG资料查询命令

        public iResponse<String> Get221Version()
        {
            ///格式 数据
            ///V3.3.3.0,HK000001
            const String cmd = "SYSTem:VERSion?";
            // Accepts only a reply that splits on commas and spaces into at least three fields,
            // and returns the second one. For example, "A,B C" gives ["A","B","C"] and the result
            // "B". A blank first line gives false with an empty result.
            AnalyseReturnValueHandler<String> analyse = (String[] returnValue, out String result) =>
            {
                result = "";
                if (String.IsNullOrWhiteSpace(returnValue[0])) return false;
                String[] rets = returnValue[0].Split(new Char[] { ',', ' ' });
                if (rets.Count() > 2)
                {
                    result = rets[1];
                    return true;
                }
                return false;
            };
            // Keeps the default Eof but uses 5000 in place of the default 2000 as the first
            // argument.
            var codePolicy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return this.OnExecute<String>(analyse, codePolicy, cmd);
        }

        public iResponse<String> Get221SN()
        {
            const String cmd = "DIAGnostic:IDN?";
            // Returns the raw reply without any parsing lambda.
            return this.OnExecute(cmd);
        }

        public iResponse<String> Get221Model()
        {
            const String cmd = "DIAGnostic:MODel?";
            return this.OnExecute(cmd);
        }

        public iResponse<String> GetDPSEXVersion()
        {
            const String cmd = "SYSTem:VERSion? PM";
            AnalyseReturnValueHandler<String> analyse = (String[] returnValue, out String result) =>
            {
                result = "";
                //V2.2.0.0
                if (String.IsNullOrWhiteSpace(returnValue[0])) return false;
                // Splits only on spaces and needs at least two fields. For "X Y" the result is
                // "Y"; a single word gives false.
                String[] rets = returnValue[0].Split(new Char[] { ' ' });
                if (rets.Count() > 1)
                {
                    result = rets[1];
                    return true;
                }
                return false;
            };
            var codePolicy = new iPolicy(5000, 100, 1, this.Policy.Eof);
            return this.OnExecute<String>(analyse, codePolicy, cmd);
        }


        #endregion

        #region 维护命令
        public iResponse SoftReboot(Int32 HoldSecond = 10)
        {
            // With the default argument, the command sent is "DIAGnostic:SYSTem:REBoot 10".
            String cmd = String.Format("DIAGnostic:SYSTem:REBoot {0}", HoldSecond);
            var resultCmd = this.ExetuteNonQuery(cmd);
            // Wraps the single non-query result so callers get the same iResponse shape as
            // multi-step commands.
            return new iResponse(new List<iResult>() { resultCmd });
        }

        #endregion

    }
}
