/*
 * Carries one comment on a place with its author's name; the tests read status "1" on success.
 */
using System;

namespace Model
{
    public class Comment
    {
        public String status { get; set; }
        public String name { get; set; }
        public String comment { get; set; }
    }
}
