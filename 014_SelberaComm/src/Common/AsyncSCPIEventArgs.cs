/*
 * Carries an asynchronous SCPI message to a handler: the payload text, the command header it
 * arrived with, and success and result fields a handler may fill.
 */
using System;

namespace Selbera.Comm.Common
{
    public class AsyncSCPIEventArgs : EventArgs
    {
        public object Data { get; private set; }
        public string SCPICommand { get; private set; }
        public bool IsSuccess { get; set; }
        public Object ResultData { get; set; }

        public AsyncSCPIEventArgs(object data)
        {
            this.Data = data;
            this.SCPICommand = String.Empty;
        }


        public AsyncSCPIEventArgs(object data, string command)
        {
            this.Data = data;
            this.SCPICommand = command;
        }
    }
}
