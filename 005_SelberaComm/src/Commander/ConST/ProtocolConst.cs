// Some drivers name the ConST namespace ProtocolConst (ProtocolConst.RWMark.Read).
global using ProtocolConst = Selbera.Comm.Commander.ConST;
// Others name it ConST (ConST.RWMark.Read) from outside Selbera.Comm.Commander.
global using ConST = Selbera.Comm.Commander.ConST;
