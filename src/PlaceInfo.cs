/*
 * Holds one place as listed: id, name, address, x and y coordinates, and a status string.
 */
using System;

namespace Model
{
    public class PlaceInfo
    {
        public String status { get; set; }
        public int id { get; set; }
        public String name { get; set; }
        public String address { get; set; }
        public double x { get; set; }
        public double y { get; set; }
    }
}
