/*
 * Telveria601 builds on DPG4SCPI with six constructors, one per way of reaching the device:
 * network address and port, serial port with or without explicit line settings, a CommSettings
 * object, or an existing ICommClient. Each one hands its arguments to the matching base
 * constructor and then sets Name. The class also creates one DPSEXTradCalBase on first use, bound
 * to the same CommInstance as the device. IsExist treats the device as present only when its
 * identification reply contains P26b.
 */
using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPG2.DPG4
{
    /// <summary>
    /// Telveria601 数字压力计
    /// </summary>
    public class Telveria601 : DPG4SCPI
    {
        #region 构造函数块

        public Telveria601(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria601(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria601(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria601(String serialPortName)
            : base(serialPortName)
        {
            this.ConstructDefaultInfo();
        }

        //通信设置、通信接口 构造块！ 以下2个构造函数 委托至每个通信接口统一的构造函数实现方法！
        public Telveria601(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }



        //通用，按照不同的类型，组合成不同的通信对象，适配器
        public Telveria601(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs last in every constructor, after the base constructor, so Name is the same
        /// whichever transport was chosen.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "Telveria601";
        }

        #endregion

        private DPSEXTradCalBase _IPM;
        public override DPSEXTradCalBase FW_IPM
        {
            get
            {
                // The outer test skips the lock once the object exists. The inner test stops a
                // thread that waited on the lock from replacing the instance another thread just
                // made.
                if (_IPM == null)
                {
                    lock (this)
                    {
                        if (_IPM == null)
                        {
                            _IPM = new DPSEXTradCalBase(this.CommInstance);
                            // Address is set to 255 inside the lock, before the field is returned,
                            // so every caller gets an already addressed object.
                            _IPM.Address = 255;
                        }
                    }
                }

                return _IPM;
            }
        }

        public override bool IsExist()
        {
            var result = this.IDN();
            // If the IDN query does not report a correct result, the reply text is never read and
            // the method returns false.
            if (result.IsCorrect)
            {
                return result.Result.Contains("P26b");
            }
            return false;
        }
    }
}
