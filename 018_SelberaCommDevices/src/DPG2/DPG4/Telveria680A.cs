/*
 * Telveria680A derives from DPG4SCPI and has the same six constructor forms: IP address and port
 * (optionally connection-oriented), serial port name alone or with baud rate, data bits, stop bits
 * and parity, CommSettings, or an ICommClient. Each forwards its arguments to the base and then
 * names the instance. The device shares its CommInstance with a lazily made DPSEXTradCalBase whose
 * Address is 255. Presence is tested by looking for P26c in the IDN reply.
 */
using System;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPG2.DPG4
{
    /// <summary>
    /// Telveria680A 数字压力计、Telveria680F(低压)
    /// </summary>
    public class Telveria680A : DPG4SCPI
    {
        #region 构造函数块

        public Telveria680A(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680A(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680A(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680A(String serialPortName)
            : base(serialPortName)
        {
            this.ConstructDefaultInfo();
        }

        //通信设置、通信接口 构造块！ 以下2个构造函数 委托至每个通信接口统一的构造函数实现方法！
        public Telveria680A(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        //通用，按照不同的类型，组合成不同的通信对象，适配器
        public Telveria680A(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared tail of all constructors, so Name is set the same way for every connection type.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "Telveria680A";
        }

        #endregion

        private DPSEXTradCalBase _IPM;
        public override DPSEXTradCalBase FW_IPM
        {
            get
            {
                // Checked once before the lock and again inside it, so concurrent first reads
                // still produce a single DPSEXTradCalBase on this device's CommInstance.
                if (_IPM == null)
                {
                    lock (this)
                    {
                        if (_IPM == null)
                        {
                            _IPM = new DPSEXTradCalBase(this.CommInstance);
                            _IPM.Address = 255;
                        }
                    }
                }

                return _IPM;
            }
        }

        public override bool IsExist()
        {
            // A query that does not come back correct gives false. A correct reply without P26c
            // also gives false.
            var result = this.IDN();
            if (result.IsCorrect)
            {
                return result.Result.Contains("P26c");
            }
            return false;
        }
    }
}
