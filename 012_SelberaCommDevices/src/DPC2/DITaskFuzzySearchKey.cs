/*
 * Gathers the name, serial number, owner, location and note strings plus the keys of OperatorDic.
 * ToString joins them into one search string, and protobuf-net stores the key with the rest of the
 * data.
 */
using System;
using System.Collections.Generic;


namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContract]
    public class DITaskFuzzySearchKey {
        /// <summary>
        /// The separator is a no-break space, appended after every part, the last one included.
        /// </summary>
        private const string SPACE = "\u00A0";

        private String _name;
        private String _SN;
        private String _owner;
        private String _location;
        private String _note;

        private Dictionary<String, int> _operatorDic = null;


        [global::ProtoBuf.ProtoMember(1)]
        public String Name {
            get { return _name; }
            set { _name = value; }
        }
        [global::ProtoBuf.ProtoMember(2)]
        public String SN {
            get { return _SN; }
            set { _SN = value; }
        }
        [global::ProtoBuf.ProtoMember(3)]
        public String Owner {
            get { return _owner; }
            set { _owner = value; }
        }
        [global::ProtoBuf.ProtoMember(4)]
        public String Location {
            get { return _location; }
            set { _location = value; }
        }
        [global::ProtoBuf.ProtoMember(5)]
        public String Note {
            get { return _note; }
            set { _note = value; }
        }


		/// <summary>
		/// OverwriteList makes protobuf-net replace the dictionary on deserialization rather than
		/// add entries to one already present.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = true, OverwriteList = true)]
        public Dictionary<String, int> OperatorDic {
            get { return _operatorDic; }
            set { _operatorDic = value; }
        }


        /// <summary>
        /// The parameterless constructor leaves OperatorDic null; the five-argument one starts it
        /// empty.
        /// </summary>
        public DITaskFuzzySearchKey() { }
        public DITaskFuzzySearchKey(string name, string sn, string owner, string location, string note) {
            Name = name;
            SN = sn;
            Owner = owner;
            Location = location;
            Note = note;
            OperatorDic = new Dictionary<string, int>();
        }


        /// <summary>
        /// Null or empty text fields are skipped, and only the dictionary keys are used, never
        /// their int values. Example: Name "P1", an empty SN, Owner "Lab" and one key "op1" give
        /// "P1", "Lab" and "op1", each followed by a no-break space. With nothing set, the result
        /// is an empty string.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(Name))
                sb.AppendFormat("{0}" + SPACE, Name);
            if (!string.IsNullOrEmpty(SN))
                sb.AppendFormat("{0}" + SPACE, SN);
            if (!string.IsNullOrEmpty(Owner))
                sb.AppendFormat("{0}" + SPACE, Owner);
            if (!string.IsNullOrEmpty(Location))
                sb.AppendFormat("{0}" + SPACE, Location);
            if (!string.IsNullOrEmpty(Note))
                sb.AppendFormat("{0}" + SPACE, Note);
            // This guards against a null dictionary, which the parameterless constructor leaves in
            // place.
            if (OperatorDic != null && OperatorDic.Keys != null && OperatorDic.Keys.Count > 0) {
                foreach (string s in OperatorDic.Keys)
                    sb.AppendFormat("{0}" + SPACE, s);
            }
            return sb.ToString();
        }
    }
}
