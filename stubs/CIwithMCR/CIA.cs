// Stand-in for the CIwithMCR.CIA class that the MATLAB Compiler builds from the congestion
// identification routine; the MATLAB Runtime it needs is not here. The arterial smoothing that
// RENDATOR uses is its own Wavelet_Function, so this plain stand-in does nothing.
namespace CIwithMCR
{
    public class CIA
    {
        public void CongestionIdentification_Arterial() { }
    }
}
