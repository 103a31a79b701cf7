
/*
 * Holds a flat record of settable properties with no behaviour of its own. The nullable longs
 * rdate, dob and pdob can be left empty. em is typed as object, so it accepts a value of any
 * shape. Each p-prefixed field such as pfn, pgdr or pdob has the same type as its unprefixed
 * counterpart.
 */
namespace MeldeRix
{
    public class CallPrefrenceData
    {
        public int prefid { get; set; }
        public int uid { get; set; }
        public long? rdate { get; set; }
        public int ot { get; set; }
        public int eid { get; set; }
        public string fn { get; set; }
        public string ln { get; set; }
        public int gdr { get; set; }
        public long? dob { get; set; }
        public string tob { get; set; }
        public string pob { get; set; }
        public int ms { get; set; }
        public string mext { get; set; }
        public string mob { get; set; }
        public object em { get; set; }
        public string pfn { get; set; }
        public string pln { get; set; }
        public int pgdr { get; set; }
        public long? pdob { get; set; }
        public string ptob { get; set; }
        public string ppob { get; set; }
        public int pobgeoId { get; set; }
        public int pobpartnergeoId { get; set; }
        public bool ischkd { get; set; }
        public string concernName { get; set; }        
    }
}
