/*
 * Result of executing a command. It holds the client, command, policy and received bytes, plus
 * IsCorrect. Constructors that take a data array set IsCorrect to true; those without one set it
 * to false with empty data. Every constructor funnels into the five-argument one. The accessors
 * fall back to empty values when there is no command or the result is not correct.
 */
using System;
using System.Text;
using Selbera.Comm.Core;

namespace Selbera.Comm.Commander
{
    [Serializable]
    public class iResult
    {
        #region Computer Properties:Private Members
        /// <summary>
        /// 代表返回数据的标识，用于de数据校验的结果
        /// </summary>
        private bool _isCorrect;
        #endregion

        #region Computer Properties:Public Accessors
        public bool IsCorrect
        {
            get { return _isCorrect; }
            private set { _isCorrect = value; }
        }
        #endregion

        #region Construct
        /// <summary>
        /// Client, command and policy are null, but GetResultString never touches the client
        /// because IsCorrect is false.
        /// </summary>
        public iResult()
            : this(null, null, null, new byte[0], false)
        {

        }

        /// <summary>
        /// Supplies a fresh default policy, since none is given.
        /// </summary>
        public iResult(ICommClient commInstance, iCommand executeCommand)
            : this(commInstance, executeCommand, new iPolicy(), new byte[0], false)
        {

        }

        public iResult(ICommClient commInstance, iCommand executeCommand, iPolicy executePolicy)
            : this(commInstance, executeCommand, executePolicy, new byte[0], false)
        {

        }

        public iResult(ICommClient commInstance, iCommand executeCommand, byte[] data)
            : this(commInstance, executeCommand, new iPolicy(), data, true)
        {
        }

        public iResult(ICommClient commInstance, iCommand executeCommand, iPolicy executePolicy, byte[] data)
            : this(commInstance, executeCommand, executePolicy, data, true)
        {
        }

        /// <summary>
        /// No command is recorded, so GetCommandString returns an empty string and GetCommandBytes
        /// an empty array.
        /// </summary>
        public iResult(ICommClient commInstance, iPolicy executePolicy, byte[] data)
            : this(commInstance, null, executePolicy, data, true)
        {
        }
        #endregion

        #region "Computer Properties:Private Member
        private ICommClient _commInstance;
        private iPolicy _policy;
        private iCommand _command;
        private byte[] _data = new byte[0];
        #endregion


        #region Computer Properties:Public Accessors
        public ICommClient CommInstance
        {
            get { return _commInstance; }
            private set { _commInstance = value; }
        }
        public iPolicy Policy
        {
            get { return _policy; }
            private set { _policy = value; }
        }
        public iCommand Command
        {
            get { return _command; }
            private set { _command = value; }
        }
        public byte[] Data
        {
            get { return _data; }
            private set { _data = value; }
        }
        #endregion

        public iResult(ICommClient commInstance, iCommand executeCommand, iPolicy executePolicy, byte[] data, bool isCorrect)
        {
            _commInstance = commInstance;
            _command = executeCommand;
            _policy = executePolicy;
            // The data array is kept as given; a null array is not replaced.
            Data = data;
            _isCorrect = isCorrect;
        }

        #region "Computer: Public Method"
        public string GetCommandString()
        {
            if (Command == null)
                return string.Empty;
            else
                return Command.GetCommandString();
        }

        public byte[] GetCommandBytes()
        {
            if (Command == null)
                return new byte[0];
            else
                return Command.GetCommandBytes();
        }

        public string GetResultString()
        {
            // Decodes with the client's settings encoding, not the command's, so a correct result
            // needs a non-null client with Settings.
            if (_isCorrect)
                return _commInstance.Settings.Encoding.GetString(Data);
            else
                return string.Empty;
        }

        /// <summary>
        /// The values a device base read out of the reply (SCPI with echo: the text after each
        /// "HEADER,OK,"); empty until one does.
        /// </summary>
        public string[] ReturnValue { get; private set; } = new string[0];

        /// <summary>
        /// Sets the values a parser gets from this result, e.g. values gathered from several
        /// replies, in place of those read out of this reply.
        /// </summary>
        public void AppendReturnValues(params string[] values)
        {
            // Replaces rather than adds to the earlier values; null becomes an empty array.
            ReturnValue = values ?? new string[0];
        }

        public byte[] GetResultBytes()
        {
            // Returns the stored array itself.
            return Data;
        }
        #endregion
    }
}
