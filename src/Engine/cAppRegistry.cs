/*
 * Exposes a fixed set of named string properties. Each one is produced on demand by passing a
 * single integer to SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB. Every integer is a constant
 * expression built only from literals with addition, subtraction, negation, complement, shifts and
 * XOR, so the compiler folds it into one int and nothing depends on run-time state. The class
 * holds no fields and its getters store nothing, so each read makes a fresh call. Through its base
 * chain (cAppUrls, cAppTrackingUrls, cCommandParams) an instance also carries the URL_ and CMD_
 * properties, which are built the same way.
 */
using Microsoft.Win32;
using MeldeRix.Engine.Base;

namespace MeldeRix.Engine
{
    /// <summary>
    /// Deriving from cAppUrls lets a single cAppRegistry object serve every string property of all
    /// four classes. Code that needs only the URL_ or CMD_ values can hold a base-class reference
    /// instead.
    /// </summary>
    public class cAppRegistry : cAppUrls
    {
        public string REG_ACTIVATION_KEY
        {
            // 1424864452 + 22506539 is 1447370991, which fits in an int, so unchecked changes
            // nothing here. REG_UTMXBTNID starts from the same sum and differs only in the value
            // it is XORed with.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1424864452 + 22506539) ^ 1447337437); }
        }
        public string REG_COMMON_VAR_KEY
        {
            // The sum 2920149441 is above int.MaxValue, and a constant expression that overflows
            // will not compile unless it is marked unchecked. Here it wraps to 2920149441 -
            // 4294967296 = -1374817855 before the XOR. REG_NETWORK_SETTING, REG_HARDWARE_DETAILS
            // and REG_UTMXREFERURL reuse this sum with other right operands.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1151826209 + 1768323232) ^ -1374925569); }
        }
        public string REG_GENERAL_SETTING
        {
            // Shift binds tighter than XOR, so this is (-994068578 << 4) ^ 1274725550. A left
            // shift drops the high bits with no overflow check, even outside unchecked, giving
            // 1274771936 before the XOR. REG_MSCLKID shifts the same value.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-994068578 << 4 ^ 1274725550); }
        }
        public string REG_SCAN_SETTING
        {
            // 1446651048 >> 4 is 90415690; the half left over by the division by 16 is dropped.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1446651048 >> 4 ^ 90316564); }
        }
        public string REG_NETWORK_SETTING
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1151826209 + 1768323232) ^ -1374925647); }
        }
        public string REG_SCAN_RESULT
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1138615081 + 622722432) ^ 1761238313); }
        }
        public string REG_AFTER_INSTALL
        {
            // Both addends are negative, and their sum, -685249809, stays within int range.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-629595418 + -55654391) ^ -685353089); }
        }
        public string REG_AFTER_INSTALL_FIRED
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1370968709 >> 4 ^ 85641370); }
        }
        public string REG_ISREG
        {
            // With three operands the XORs run left to right, but XOR is associative, so the
            // grouping does not change the folded int.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1286105283 ^ 316611136 ^ -1584879631); }
        }
        public string REG_ISEXPIRED
        {
            // Negating a positive literal cannot overflow, so the operand is simply -154450135.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-(154450135)) ^ -154469651); }
        }
        public string REG_COUNTRYCODE
        {
            // 1867255617 >> 3 is 233406952, since integer shifts truncate.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1867255617 >> 3 ^ 233323582); }
        }
        public string REG_X_CCODE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-303130571 ^ -303094307); }
        }
        public string REG_LANGCODE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(714331844 ^ -120288763 ^ -767106757); }
        }
        public string REG_LANGID
        {
            // Shifting 1920298105 left by 6 pushes bits through the sign bit. Only the low 32 bits
            // remain, giving -1654972864.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1920298105 << 6 ^ -1655005106); }
        }
        public string REG_DELAY
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1502514251 ^ -1502556757); }
        }
        public string REG_SILENT
        {
            // REG_RUNPUBID starts from the same sum, -1936757844, and differs only in the right
            // operand.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-1021425641 + -915332203) ^ -1936796288); }
        }
        public string REG_SHOWUNINS
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1705092481 ^ 1704991681); }
        }
        public string REG_PREREG
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(530604171 ^ 530702045); }
        }
        public string REG_HARDWARE_DETAILS
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1151826209 + 1768323232) ^ -1374924889); }
        }
        public string REG_ISPHONEENABLED
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1695695064 ^ 2093287460 ^ 433518216); }
        }
        public string REG_PHONE_NO
        {
            // The complement of x equals -x - 1, so ~1517021209 is -1517021210.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~1517021209 ^ -1516918432); }
        }
        public string REG_NOTIFICATION_KEY
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(392416297 ^ 392327869); }
        }
        public string REG_TEMP_OFFER_SHOW
        {
            // -1189101691 - 1836481894 is -3025583585, below int.MinValue. Unchecked wraps it up
            // by 4294967296 to 1269383711.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-1189101691 - 1836481894) ^ 1269365929); }
        }
        public string REG_RUNCAM
        {
            // Adding a negative literal is a subtraction here: 1851844616 + -2002833900 is
            // -150989284, within range.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1851844616 + -2002833900) ^ -150886188); }
        }
        public string REG_RUNSOURCE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-69043983 ^ -68958679); }
        }
        public string REG_RUNPUBID
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-1021425641 + -915332203) ^ -1936796348); }
        }
        public string REG_RUNPIXEL
        {
            // This uses the same left literal as REG_X_CCODE and URL_TermOfUse.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-303130571 ^ -303094067); }
        }
        public string REG_UTMSOURCE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(837603487 ^ 837644179); }
        }
        public string REG_UTMCAM
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(501018991 ^ 501042763); }
        }
        public string REG_UTMMEDIUM
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(2030242549 ^ 2030220725); }
        }
        public string REG_UTMPUBLISHER
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(588088384 + 647090959) ^ 1235150871); }
        }
        public string REG_UTMAFFID
        {
            // 1129188544 - 1730961073 is -601772529, which needs no wrapping.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1129188544 - 1730961073) ^ -601878175); }
        }
        public string REG_PIXEL
        {
            // This uses the same sum as REG_SCAN_RESULT, 1761337513, with a different right
            // operand.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1138615081 + 622722432) ^ 1761238817); }
        }
        public string REG_UTMXAT
        {
            // Right-shifting a negative int is arithmetic: the sign bit is copied in, so the
            // result rounds toward negative infinity. -410838609 >> 5 gives -12838707, not
            // -12838706.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-410838609 >> 5 ^ -12736673); }
        }
        public string REG_UTMXCONTEXT
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1684323670 ^ 1684341448); }
        }
        public string REG_UTMXPLT
        {
            // 1514242700 + 1745945518 is 3260188218, which overflows and wraps to -1034779078
            // under unchecked.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1514242700 + 1745945518) ^ -1034733170); }
        }
        public string REG_UTMXVAR1
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1246158669 << 6 ^ -1850315646); }
        }
        public string REG_UTMXBASE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-461137269 ^ -461232807); }
        }
        public string REG_UTMXLPID
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1296756042 ^ 1296781992); }
        }
        public string REG_UTMXBTNID
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1424864452 + 22506539) ^ 1447337729); }
        }
        public string REG_UTMXVAR2
        {
            // -578473946 - 1597529829 is -2176003775, which wraps upward to 2118963521.
            // URL_CheckMarkSeal reuses this difference.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-578473946 - 1597529829) ^ 2119003837); }
        }
        public string REG_UTMXVAR3
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1712940512 << 6 ^ 2041006104); }
        }
        public string REG_UTMXREFERURL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(1151826209 + 1768323232) ^ -1374932503); }
        }
        public string REG_X_DATETIME
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1566229638 ^ -1566246074); }
        }
        public string REG_X_IPADDRESS
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(2058317904 ^ 2058268676); }
        }
        public string REG_X_FETCH
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1135477649 ^ -1135592433); }
        }
        public string REG_MSCLKID
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-994068578 << 4 ^ 1274722706); }
        }
        public string REG_GCLID
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-497862424 ^ -497878932); }
        }
        public string REG_FULL_SYSTEM_SCAN
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(261872276 ^ 261757446); }
        }
        public string REG_IS_CLEAN_COMPLETED_ONCE
        {
            // 546977813 >> 3 is 68372226.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(546977813 >> 3 ^ 68323240); }
        }
        public string REG_ISPPI
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1298572770 ^ 1020170244 ^ -1906963748); }
        }
        public string REG_SHOW_PPINAG
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(714244903 + 629252795) ^ 1343612214); }
        }
        public string REG_SCH_DEL_BY_USR
        {
            // The complement turns the negative literal positive: ~-365620183 is 365620182.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(~-365620183 ^ 365636402); }
        }
        public string REG_AROVIEW
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(360064357 ^ 360179089); }
        }
        public string REG_OFFER_HISTORY
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-634111102 ^ -633996668); }
        }
        public string REG_ACTION_OFFER_EXCLUTION
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(807014859 ^ 807129309); }
        }
        public string REG_SUPPORT_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-537660067 ^ -537774981); }
        }
        public string REG_WEB_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1550914354 ^ -1550897680); }
        }
        public string REG_BUY_NOW_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(714244903 + 629252795) ^ 1343612076); }
        }
        public string REG_RENEW_NOW_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(293896091 ^ 293977843); }
        }
        public string REG_EMAIL
        {
            // Both addends are negative, and their sum, -1926442296, stays above int.MinValue.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(-1844889359 + -81552937) ^ -1926425676); }
        }
        public string REG_IP_ADDRESS_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(1778496644 ^ 1778414868); }
        }
        public string REG_COUNTRY_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-238633839 ^ -238584521); }
        }
        public string REG_PARAM_URL
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-771334430 ^ -771252388); }
        }
        public string REG_RECOMMENDED_BUY_NOW
        {
            // REG_BOARD_VENDOR_LOGO_IMAGE starts from the same 498161559 << 2 and differs only in
            // the right operand.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(498161559 << 2 ^ 1992597390); }
        }
        public string REG_BOARD_VENDOR_LOGO_IMAGE
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(498161559 << 2 ^ 1992597438); }
        }
        public string REG_BOARD_VENDOR_ANIMATED_PC
        {
            // 366993580 + 1799010664 is 2166004244, just past int.MaxValue, so it wraps to
            // -2128963052.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(unchecked(366993580 + 1799010664) ^ -2128913426); }
        }
        public string REG_SECUREPROTOCOLS
        {
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-669839485 ^ -669856355); }
        }
        public string REG_SAVEDLEGACYSETTINGS
        {
            // The left literal -942729992 also appears in URL_ParamFinder in cAppUrls; the two
            // differ only in the value XORed with it.
            get { return SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-942729992 ^ -942745928); }
        }
    }
}
