/*
 * Supplies the CMD_ string properties and is the root of the chain that cAppTrackingUrls, cAppUrls
 * and cAppRegistry extend. Each getter passes one compile-time constant int to
 * SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB and returns the string it gives back. The class
 * holds no fields.
 */
using Microsoft.Win32;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    public class cCommandParams
    {
        public string CMD_FIRSTLAUNCH
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-303242994 ^ 2128605826 ^ -1825425220); }
        }
        public string CMD_AUTOLAUNCH
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1961835532 ^ 2050788934 ^ -248673606); }
        }
        public string CMD_BGLAUNCH
        {
            // ~99208978 is -99208979. CMD_SCHEDULE_DEEP_SCAN complements the same literal and
            // differs only in the right operand.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~99208978 ^ -99148809); }
        }
        public string CMD_SCHEDULESCAN
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(591197661 ^ 591213251); }
        }
        public string CMD_UNINSTALL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1991903361 ^ -1991974969); }
        }
        public string CMD_STARTMENUBUY
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1777972445 ^ 1777890293); }
        }
        public string CMD_DOWNLOADPARAMS
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-771334430 ^ -771253802); }
        }
        public string CMD_SETPHONE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(392416297 ^ 392301413); }
        }
        public string CMD_SCHEDULE_QUICK_SCAN
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-2108311051 ^ -2108391787); }
        }
        public string CMD_SCHEDULE_DEEP_SCAN
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~99208978 ^ -99092607); }
        }
        public string CMD_SCHEDULE_CUSTOM_SCAN
        {
            // Subtracting a negative literal adds it: 1429334381 + 303845060 is 1733179441, within
            // range.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1429334381 - -303845060) ^ 1733295945); }
        }
        public string CMD_REBOOTLAUNCH
        {
            // ~1209698748 is -1209698749 before the XOR.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~1209698748 ^ -1209749049); }
        }
        public string CMD_NO_SCAN
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(2006074575 ^ 2006156115); }
        }
        public string CMD_REBOOT_LANGCHANGE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(358985240 ^ 358902194); }
        }
    }
}
