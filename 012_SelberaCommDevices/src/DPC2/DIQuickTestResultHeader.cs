/*
 * Carries a summary of a quick test result: its ID, name, instrument serial number and category,
 * operator and execution time. It has no protobuf-net attributes and no parameterless constructor,
 * so each instance comes from the six-argument constructor.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    public class DIQuickTestResultHeader {
        private System.Guid _ID;
        public System.Guid ID {
            get { return _ID; }
            set { _ID = value; }
        }

        private String _name;
        public System.String Name {
            get { return _name; }
            set { _name = value; }
        }


        private String _sn;
        public String SN {
            get { return _sn; }
            set { _sn = value; }
        }

        private InstrumentCategory _category;
        public InstrumentCategory Category {
            get { return _category; }
            set { _category = value; }
        }


        private String _operator;

        public String Operator {
            get { return _operator; }
            set { _operator = value; }
        }

        private System.DateTime _executeDateTime;

        public System.DateTime ExecuteDateTime {
            get { return _executeDateTime; }
            set { _executeDateTime = value; }
        }


        public DIQuickTestResultHeader(Guid id, string name, string sn, InstrumentCategory category,
            String person, DateTime executeDate) {
            this.ID = id;
            this.Name =  name;
            this.SN = sn;
            this.Category = category;
            // The person argument becomes Operator. All arguments are stored as given, null
            // strings included.
            this.Operator = person;
            this.ExecuteDateTime = executeDate;
        }

    }
}
