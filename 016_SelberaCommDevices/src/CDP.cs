/*
 * Wraps one device connection and hands out command-set objects for several protocol versions:
 * PMK2005V01 and CDPV01 through CDPV08. Each object is created only when its property is first
 * read. It is built from this instance's CommInstance, so all of them share one client, and it
 * receives this instance's Address at that moment. All nine getters use double-checked locking on
 * one shared lock. An object is therefore created at most once per CDP instance, even when first
 * reads happen at the same time, and later reads return that same object.
 */
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{    
    [global::System.Serializable]
    public  class CDP : CDPTradCalBase
    {
        /// <summary>
        /// Each constructor only forwards its arguments to CDPTradCalBase; unlike the version
        /// classes, CDP assigns no Name of its own.
        /// </summary>
        public CDP(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            
        }

        public CDP(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            
        }

        public CDP(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            
        }

        public CDP(string serialPortName)
            : base(serialPortName)
        {
            
        }

        public CDP(CommSettings settings)
            : base(settings)
        {

        }

        public CDP(ICommClient commInstance)
            : base(commInstance)
        { 
        
        }

        #region field members
        /// <summary>
        /// Cached version objects: each stays null until its property is first read and is then
        /// reused; nothing in this class clears them.
        /// </summary>
        private PMK2005V01 _PMK2005;
        private CDPV01 _V01;
        private CDPV02 _V02;
        private CDPV03 _V03;
        private CDPV04 _V04;
        private CDPV05 _V05;
        private CDPV06 _V06;
        private CDPV07 _V07;
        private CDPV08 _V08;

        /// <summary>
        /// One lock guards the creation of all nine version objects, so a first read of one version
        /// waits while another is being created; the lock is only taken while the matching field is
        /// still null.
        /// </summary>
        private object _VerLock = new object(); 
        #endregion

        #region properites

        public PMK2005V01 PMK2005
        {
            // The outer null test skips the lock once the object exists; the inner test, inside
            // the lock, stops a thread that waited on the lock from building a second instance and
            // replacing the first.
            get
            {
                if (_PMK2005 == null)
                {
                    lock (_VerLock)
                    {
                        if (_PMK2005 == null)
                        {
                            _PMK2005 = new PMK2005V01(this.CommInstance);
                            // Address is assigned to the new object only here, at creation; later
                            // reads return the cached object without assigning it again.
                            _PMK2005.Address = this.Address;
                        }
                    }
                }

                return _PMK2005;
            }
        }

        public CDPV01 V01
        {
            get
            {
                if (_V01 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V01 == null)
                        {
                            // Same lazy, locked pattern as PMK2005; the CDPV01 object is
                            // constructed from this instance's CommInstance rather than from its
                            // own settings.
                            _V01 = new CDPV01(this.CommInstance);
                            _V01.Address = this.Address;
                        }
                    }
                }

                return _V01;
            }
        }

        public CDPV02 V02
        {
            get
            {
                if (_V02 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V02 == null)
                        {
                            _V02 = new CDPV02(this.CommInstance);
                            _V02.Address = this.Address;
                        }
                    }
                }

                return _V02;
            }
        }

        public CDPV03 V03
        {
            get
            {
                if (_V03 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V03 == null)
                        {
                            _V03 = new CDPV03(this.CommInstance);
                            _V03.Address = this.Address;
                        }
                    }
                }

                return _V03;
            }
        }

        public CDPV04 V04
        {
            get
            {
                if (_V04 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V04 == null)
                        {
                            // The CDPV04 object is built from the same client as the other
                            // versions, so its commands go over the shared connection.
                            _V04 = new CDPV04(this.CommInstance);
                            _V04.Address = this.Address;
                        }
                    }
                }

                return _V04;
            }
        }

        public CDPV05 V05
        {
            get
            {
                if (_V05 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V05 == null)
                        {
                            _V05 = new CDPV05(this.CommInstance);
                            _V05.Address = this.Address;
                        }
                    }
                }

                return _V05;
            }
        }

        public CDPV06 V06
        {
            get
            {
                if (_V06 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V06 == null)
                        {
                            _V06 = new CDPV06(this.CommInstance);
                            _V06.Address = this.Address;
                        }
                    }
                }

                return _V06;
            }
        }

        public CDPV07 V07
        {
            get
            {
                if (_V07 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V07 == null)
                        {
                            _V07 = new CDPV07(this.CommInstance);
                            _V07.Address = this.Address;
                        }
                    }
                }

                return _V07;
            }
        }

        public CDPV08 V08
        {
            get
            {
                if (_V08 == null)
                {
                    lock (_VerLock)
                    {
                        if (_V08 == null)
                        {
                            // Like the other getters, this one cannot return null: the field is
                            // either already set or is assigned a new object under the lock before
                            // being returned.
                            _V08 = new CDPV08(this.CommInstance);
                            _V08.Address = this.Address;
                        }
                    }
                }

                return _V08;
            }
        }
        #endregion
    }
}
