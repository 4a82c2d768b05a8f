// Stand-in for the workstation's protocol interface: the acquisition protocol handed to the camera.
using System;
using BusMessageDefine;

namespace NovelProtocolInterfaceNS
{
    public class NmScanEntireProtoParam
    {
        public Guid NCmdUID;
        public NmDetImageParam DetImageParam = new NmDetImageParam();
    }
}

namespace BusMessageDefine
{
    public class NmDetImageParam
    {
        public double DZoom;
    }
}
