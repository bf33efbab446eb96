/*
 * Pairs a value of any type with a status telling whether it is Good or still Initial, and defines
 * that status enum. A value built from the value alone carries Initial. So does a default
 * instance, since Initial is the enum's zero member.
 */
namespace Selbera.Comm.HartProtocal.Common
{
    public struct HValueStatus<T>
    {
        /// <summary>
        /// 参数值
        /// </summary>
        private T _Value;

        public T Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// 参数值状态
        /// </summary>
        private HValueStatus _Status;

        public HValueStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public bool IsGood
        {
            get
            {
                // True only for Good; Initial, or any other status, gives false.
                if (this.Status == HValueStatus.Good)
                    return true;
                else
                    return false;
            }
        }

        public HValueStatus(T var, HValueStatus stat)
        {
            _Value = var;
            _Status = stat;
        }

        /// <summary>
        /// Leaves the status Initial, so IsGood stays false until Status is set to Good.
        /// </summary>
        public HValueStatus(T var)
        {
            _Value = var;
            _Status = HValueStatus.Initial;
        }

    }
}

namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// The quality of a value; a value given without one is Initial.
    /// </summary>
    public enum HValueStatus
    {
        /// <summary>
        /// As the first member, Initial has value 0, which is also the status of a default
        /// HValueStatus&lt;T&gt;.
        /// </summary>
        Initial,
        Good
    }
}
