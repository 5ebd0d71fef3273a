using System;

namespace Common
{
    public class DBConst
    {
        /// <summary>
        /// Polaczenie z lokalna baza BackEnd (uzytkownik tworzony w db/schema.sql)
        /// </summary>
        public const String CONNECTIONSTRING = "Server=localhost;Database=BackEnd;User ID=backend;Password=backend";
    }
}
