// Some drivers name the ConST namespace ProtocolConst (ProtocolConst.RWMark.Read).
global using ProtocolConst = Selbera.Comm.Commander.ConST;
