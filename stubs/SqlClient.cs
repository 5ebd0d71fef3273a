// Zastepstwo za System.Data.SqlClient: SQL Server nie jest tu dostepny, wiec nazwy,
// ktorych uzywa kod, wskazuja klasy MySqlConnector, a baza jest MariaDB.
// Dla SQL Server ten plik zastepuje prawdziwy pakiet System.Data.SqlClient.
global using SqlConnection = MySqlConnector.MySqlConnection;
global using SqlCommand = MySqlConnector.MySqlCommand;
global using SqlDataReader = MySqlConnector.MySqlDataReader;
global using SqlParameter = MySqlConnector.MySqlParameter;
global using SqlCommandBuilder = MySqlConnector.MySqlCommandBuilder;
global using SqlException = MySqlConnector.MySqlException;

namespace System.Data.SqlClient { }
