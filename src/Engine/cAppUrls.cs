/*
 * Supplies the URL_ string properties. Each getter returns the result of calling
 * SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB with an int that the compiler folds from literal
 * arithmetic. The class sits on cAppTrackingUrls and is itself the base of cAppRegistry, so a
 * cAppRegistry instance exposes these properties as well. It holds no fields, and every read makes
 * a new call.
 */
using Microsoft.Win32;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    public class cAppUrls : cAppTrackingUrls
    {
        public string URL_Website
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1750034396 >> 4 ^ 109392919); }
        }
        public string URL_Email
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(164009930 ^ 164058476); }
        }
        public string URL_Support
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1298572770 ^ 1020170244 ^ -1906964280); }
        }
        public string URL_EULA
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-537660067 ^ -537774525); }
        }
        public string URL_FAQ_Help
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1792126313 ^ -1792044557); }
        }
        public string URL_PrivacyPolicy
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1138615081 + 622722432) ^ 1761223427); }
        }
        public string URL_TermOfUse
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-303130571 ^ -303080393); }
        }
        public string URL_UninstallInstruction
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-132605655 ^ -132555395); }
        }
        public string URL_CancelPolicy
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1143496606 ^ -1143577378); }
        }
        public string URL_MoneyBack
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(293896091 ^ 293976871); }
        }
        public string URL_CheckMarkSeal
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-578473946 - 1597529829) ^ 2118980691); }
        }
        public string URL_IpAddressFinder
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1447344549 ^ 1447394525); }
        }
        public string URL_CountryCode
        {
            // 1552915135 + -2012723739 is -459808604, within range, so unchecked does not wrap
            // anything here.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1552915135 + -2012723739) ^ -459922148); }
        }
        public string URL_ParamFinder
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-942729992 ^ -942746928); }
        }
        public string URL_BuyNow
        {
            // 1329828002 is even, so shifting right by one halves it exactly to 664914001.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1329828002 >> 1 ^ 664800831); }
        }
        public string URL_RecommendedBuyNow
        {
            // ~475682130 is -475682131, since the complement of x is -x - 1.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~475682130 ^ -475763517); }
        }
        public string URL_RenewNow
        {
            // -1390239969 + 1812180036 is 421940067, which fits in an int.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-1390239969 + 1812180036) ^ 422022619); }
        }
    }
}
