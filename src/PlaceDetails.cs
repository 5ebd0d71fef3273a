/*
 * Extends a listed place with contact data, up to four image URLs, its view level and rankPoint,
 * which the tests show is the average rating (ratings 5 and 2 give 3.5).
 */
using System;

namespace Model
{
    public class PlaceDetails : PlaceInfo
    {
        public String description { get; set; }
        public String phoneNumber { get; set; }
        public String fax { get; set; }
        public double rankPoint { get; set; }
        public String imageURL1 { get; set; }
        public String imageURL2 { get; set; }
        public String imageURL3 { get; set; }
        public String imageURL4 { get; set; }
        public int viewLevel { get; set; }
    }
}
