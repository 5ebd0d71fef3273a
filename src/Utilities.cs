using System;

namespace Common
{
    public class Utilities
    {
        /// <summary>
        /// Zamienia wartosc z bazy na int (DBNull daje 0)
        /// </summary>
        public int validDataInt(object value)
        {
            return value == DBNull.Value ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// Zamienia wartosc z bazy na String (DBNull daje pusty napis)
        /// </summary>
        public String validDataString(object value)
        {
            return value == DBNull.Value ? "" : Convert.ToString(value);
        }

        /// <summary>
        /// Zamienia wartosc z bazy na double (DBNull daje 0)
        /// </summary>
        public double validDataDouble(object value)
        {
            return value == DBNull.Value ? 0 : Convert.ToDouble(value);
        }
    }
}
