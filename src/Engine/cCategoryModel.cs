/*
 * A category record that pairs an integer id with a string nm.
 */
namespace MeldeRix.Engine
{
    public class cCategoryModel
    {
        public int id { get; set; }
        public string nm { get; set; }
    }
}
