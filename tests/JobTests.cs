/*
 * Integration tests run UserSql and PlaceSql against the database in DBConst.CONNECTIONSTRING, so
 * that database must be reachable and have a Restaurant table. Every user, group and place name
 * gets a fresh GUID suffix, so rows left by earlier runs or other tests never collide. Places are
 * inserted directly through MySqlConnector so each test knows their id and view level. The
 * assertions cover registration and login, group rules, view-level filtering, details, rating
 * averages and the replacement of a user's repeated rating or comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using DataAccess;
using Model;
using MySqlConnector;
using Xunit;

namespace BackEnd.Tests
{
    public class JobTests
    {
        private UserSql users = new UserSql();
        private PlaceSql places = new PlaceSql();

        /// <summary>
        /// Format "N" gives 32 hex digits with no hyphens, for example "u" followed by 32
        /// characters; nothing is deleted afterwards, so uniqueness is what keeps the tests
        /// independent.
        /// </summary>
        private static String unique(String prefix)
        {
            return prefix + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Dodaje restauracje z czterema zdjeciami i zwraca jej Id
        /// </summary>
        private static int addPlace(String name, int viewLevel)
        {
            using (MySqlConnection con = new MySqlConnection(DBConst.CONNECTIONSTRING))
            {
                con.Open();
                // The fixed address, four image names and coordinates 1.5 and 2.5 are exactly the
                // values the later assertions compare against.
                MySqlCommand cmd = new MySqlCommand("INSERT INTO Restaurant (Name, Address, Image1, Image2, Image3, Image4, X, Y, ViewLevel)"
                    + " VALUES (@name, 'ul. Testowa 1', 'a.jpg', 'b.jpg', 'c.jpg', 'd.jpg', 1.5, 2.5, @viewLevel)", con);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.Parameters.AddWithValue("@viewLevel", viewLevel);
                cmd.ExecuteNonQuery();
                return (int)cmd.LastInsertedId;
            }
        }

        [Fact]
        public void registerThenLogin()
        {
            String user = unique("u");
            Assert.True(users.registerResult(user, "haslo"));
            Assert.True(users.loginResult(user, "haslo"));
        }

        [Fact]
        public void createGroupThenJoinIt()
        {
            String owner = unique("u"), member = unique("u"), group = unique("g");
            users.registerResult(owner, "p1");
            users.registerResult(member, "p2");
            Assert.True(users.createGroupResult(owner, "p1", group, "gp"));
            Assert.True(users.joinGroupResult(member, "p2", group, "gp"));
        }

        [Fact]
        public void groupRulesRefuseWrongPasswordsAndNames()
        {
            String user = unique("u"), member = unique("u"), group = unique("g");
            users.registerResult(user, "haslo");
            users.registerResult(member, "p2");
            Assert.False(users.loginResult(user, "zle"));
            Assert.False(users.createGroupResult(user, "zle", group, "gp"));
            Assert.True(users.createGroupResult(user, "haslo", group, "gp"));
            // Creating a group whose name already exists is refused even with the correct
            // password.
            Assert.False(users.createGroupResult(user, "haslo", group, "gp"));
            Assert.False(users.joinGroupResult(member, "zle", group, "gp"));
            Assert.False(users.joinGroupResult(member, "p2", group, "zle"));
            // Joining a group that was never created is refused.
            Assert.False(users.joinGroupResult(user, "haslo", unique("g"), "gp"));
        }

        [Fact]
        public void getAllPlacesFiltersByViewLevel()
        {
            String low = unique("r"), mid = unique("r"), high = unique("r");
            addPlace(low, 0);
            addPlace(mid, 5);
            addPlace(high, 6);
            // The first argument acts as a view-level limit: with "5", levels 0 and 5 are listed
            // and level 6 is not.
            List<PlaceInfo> list = places.getAllPlaces("5", "Restaurant", 0, 0);
            PlaceInfo pi = list.Single(p => p.name == low);
            // Single also fails if the name appears twice, so this checks that the place is listed
            // exactly once.
            Assert.Equal(new object[] { "1", "ul. Testowa 1", 1.5, 2.5 }, new object[] { pi.status, pi.address, pi.x, pi.y });
            Assert.Contains(list, p => p.name == mid);
            Assert.DoesNotContain(list, p => p.name == high);
        }

        [Fact]
        public void getPlaceDetailsGivesFourImagesAndAverageRank()
        {
            String name = unique("r");
            int id = addPlace(name, 3);
            places.rank(unique("u"), "Restaurant", id, 5);
            places.rank(unique("u"), "Restaurant", id, 2);
            PlaceDetails pd = places.getPlaceDetails("Restaurant", id);
            // Ratings 5 and 2 average to 3.5; viewLevel 3 is the value addPlace inserted.
            Assert.Equal(new object[] { "1", id, name, 3.5, 3 }, new object[] { pd.status, pd.id, pd.name, pd.rankPoint, pd.viewLevel });
            Assert.Equal(new[] { "a.jpg", "b.jpg", "c.jpg", "d.jpg" }, new[] { pd.imageURL1, pd.imageURL2, pd.imageURL3, pd.imageURL4 });
        }

        [Fact]
        public void rankReturnsAverageOfAllUsers()
        {
            int id = addPlace(unique("r"), 0);
            // The first user's 4 gives an average of 4; a second user's 2 gives (4 + 2) / 2 = 3.
            Assert.Equal(4, places.rank(unique("u"), "Restaurant", id, 4));
            Assert.Equal(3, places.rank(unique("u"), "Restaurant", id, 2));
        }

        [Fact]
        public void commentIsReadBack()
        {
            int id = addPlace(unique("r"), 0);
            String user = unique("u");
            Assert.True(places.setPlaceComment(user, "Restaurant", id, "Smacznie", 5));
            Comment c = Assert.Single(places.getPlaceComment("Restaurant", id));
            Assert.Equal(new[] { "1", user, "Smacznie" }, new[] { c.status, c.name, c.comment });
        }

        [Fact]
        public void secondRatingOrCommentOfUserReplacesFirst()
        {
            int id = addPlace(unique("r"), 0);
            String user = unique("u");
            places.rank(user, "Restaurant", id, 5);
            // The same user's 1 replaces their earlier 5, so the average is 1 rather than 3.
            Assert.Equal(1, places.rank(user, "Restaurant", id, 1));
            places.setPlaceComment(user, "Restaurant", id, "Pierwszy", 1);
            Assert.True(places.setPlaceComment(user, "Restaurant", id, "Drugi", 2));
            Assert.Equal("Drugi", Assert.Single(places.getPlaceComment("Restaurant", id)).comment);
            // The rating passed with the last comment, 2, becomes this user's rating, replacing
            // the 1 given through rank.
            Assert.Equal(2, places.getPlaceDetails("Restaurant", id).rankPoint);
        }

        [Fact]
        public void missingCategoryOrPlaceGivesNothing()
        {
            // An unknown category yields 0, and id -1 matches no place, so the status is not "1".
            Assert.Equal(0, places.rank(unique("u"), "Nowhere", 1, 5));
            Assert.NotEqual("1", places.getPlaceDetails("Restaurant", -1).status);
        }
    }
}
