/*
 * Serializable command record: target module, read or write, parameter, raw response text and a
 * value with unit.
 */
namespace Selbera.Comm.Devices.PGC2
{

    [System.Serializable]
    public struct ModuleCommand
    {

        public CommandModule CommandModule;



        public CommandType CommandType;



        public CommandParam CommandParam;



        public string ResponseStr;



        public Comm.Data.Common.ValueAndUnit ValueAndUnit;
    }
}
