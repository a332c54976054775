/*
 * A pair of integer X and Y values with settable properties.
 */
namespace DalteNo.Model
{
    public class Coordinate
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
}
