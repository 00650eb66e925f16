/*
 * Holds ten unmanaged byte pointers and two integers as public fields with no methods, so callers
 * set and read them directly from unsafe code.
 */
using System.Runtime.ConstrainedExecution;

namespace AviInterfaceLib.Util
{
    /// <summary>
    /// Declares that a failure under a constrained execution region will not corrupt state.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
    internal sealed class CopyPtrChannels
    {
        public unsafe byte* pds;
        public unsafe byte* pdr;
        public unsafe byte* pdg;
        public unsafe byte* pdb;
        public unsafe byte* pba;
        public unsafe byte* pss;
        public unsafe byte* psr;
        public unsafe byte* psg;
        public unsafe byte* psb;
        public unsafe byte* psa;
        public int ds;
        public int ss;
    }
}
