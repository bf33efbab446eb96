/*
 * Telveria680P is a DPG4SCPI device class that only adds constructors and an identity check. Its
 * six constructors pass network, serial, settings or client arguments to the base and then set
 * Name. FW_IPM is not overridden here, so the base implementation applies. IsExist sends IDN and
 * accepts the device only when the reply contains P26d.
 */
using System;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPG2.DPG4
{
    /// <summary>
    /// Telveria680P 数字压力计
    /// </summary>
    public class Telveria680P : DPG4SCPI
    {
        #region 构造函数块

        public Telveria680P(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680P(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680P(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        public Telveria680P(String serialPortName)
            : base(serialPortName)
        {
            this.ConstructDefaultInfo();
        }

        //通信设置、通信接口 构造块！ 以下2个构造函数 委托至每个通信接口统一的构造函数实现方法！
        public Telveria680P(CommSettings settings)
            : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        //通用，按照不同的类型，组合成不同的通信对象，适配器
        public Telveria680P(ICommClient commInstance)
            : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Called at the end of every constructor, after the base has been built from the chosen
        /// connection.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "Telveria680P";
        }

        #endregion

        /// <summary>
        /// Returns false either when the IDN query fails or when its text lacks P26d.
        /// </summary>
        public override bool IsExist()
        {
            var result = this.IDN();
            if (result.IsCorrect)
            {
                return result.Result.Contains("P26d");
            }
            return false;
        }
    }
}
