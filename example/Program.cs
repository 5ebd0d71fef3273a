/*
 * Walks through the data-access calls end to end with fixed sample data. It signs in two users,
 * creates a group as one user and joins it as the other. It then lists the places of the
 * Restaurant category and prints the details of place 1. It records two ratings and a comment for
 * that place and reads its comments back.
 */
using System;
using DataAccess;
using Model;

namespace Example
{
    public class Program
    {
        public static void Main()
        {
            UserSql users = new UserSql();
            foreach (String name in new String[] { "jan", "ola" })
            {
                // Because || short-circuits, registerResult runs only when login fails, so the
                // first run registers both users and later runs just log in.
                Boolean logged = users.loginResult(name, "haslo") || users.registerResult(name, "haslo");
                Console.WriteLine("Uzytkownik " + name + ": " + logged);
            }
            Console.WriteLine("Utworzenie grupy: " + users.createGroupResult("jan", "haslo", "Smakosze", "tajne"));
            Console.WriteLine("Dolaczenie do grupy: " + users.joinGroupResult("ola", "haslo", "Smakosze", "tajne"));

            PlaceSql places = new PlaceSql();
            foreach (PlaceInfo pi in places.getAllPlaces("0", "Restaurant", 0, 0))
            {
                Console.WriteLine(pi.id + ". " + pi.name + ", " + pi.address + " (" + pi.x + ", " + pi.y + ")");
            }

            PlaceDetails pd = places.getPlaceDetails("Restaurant", 1);
            Console.WriteLine(pd.name + ": " + pd.description + ", tel. " + pd.phoneNumber + ", zdjecie " + pd.imageURL1);
            // The tests show that rank returns the average over all users' ratings, and that a
            // user's repeated rating replaces their earlier one, so rerunning this does not pile
            // up votes.
            Console.WriteLine("Ocena po glosie jan: " + places.rank("jan", "Restaurant", 1, 5));
            Console.WriteLine("Ocena po glosie ola: " + places.rank("ola", "Restaurant", 1, 4));
            places.setPlaceComment("ola", "Restaurant", 1, "Polecam pierogi", 4);
            foreach (Comment c in places.getPlaceComment("Restaurant", 1))
            {
                Console.WriteLine(c.name + ": " + c.comment);
            }
        }
    }
}
