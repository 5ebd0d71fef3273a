/*
 * Reads places, place details and comments through stored procedures whose names are built from a
 * table or category string. It also writes per-user rating rows into a table named category +
 * "Ranking". Each method calls connect() for a fresh connection, which overwrites the shared
 * sqlCon field, and a using block disposes it afterwards. rank first writes the user's point
 * through insertRankPoint, which calls checkExistRankCommentByUser to choose UPDATE or INSERT. It
 * then reads every point back with rankPoint and averages them in rankCalc. setPlaceComment takes
 * the same check-then-write path for a comment plus rating, and cmd and sdr are overwritten by
 * every call.
 */
using Common;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DataAccess
{
    public class PlaceSql
    {
        /// <summary>
        /// Read from DBConst once when the class is initialized and shared by every instance, since
        /// the field is static.
        /// </summary>
        public static string strConnection = DBConst.CONNECTIONSTRING;

        /// <summary>
        /// Its validData* methods turn raw reader column values into the values assigned to the
        /// model fields; getAllPlaces and getPlaceDetails replace it with a new instance on each
        /// call.
        /// </summary>
        private Utilities util = new Utilities();
        /// <summary>
        /// Replaced by every connect() call, so it only ever refers to the connection of the most
        /// recent query.
        /// </summary>
        private SqlConnection sqlCon;
        private SqlCommand cmd;
        private SqlDataReader sdr;

        /// <summary>
        /// Backing field of isSuccess; setPlaceComment and insertRankPoint declare a local
        /// IsSuccess that hides it, so only checkExistRankCommentByUser and rankPoint change this
        /// field, through the property.
        /// </summary>
        private Boolean IsSuccess;
        public Boolean isSuccess
        {
            get { return IsSuccess; }
            set { IsSuccess = value; }
        }

        /// <summary>
        /// Creates the connection without opening it; callers open it themselves inside their using
        /// blocks and use the sqlCon field rather than the return value.
        /// </summary>
        private SqlConnection connect()
        {
            sqlCon = new SqlConnection(strConnection);
            return sqlCon;
        }

        /// <summary>
        /// Table and column names cannot be sent as parameters, so they are bracket-quoted before
        /// concatenation, e.g. "ParkRanking" becomes "[ParkRanking]", with any closing bracket
        /// inside the name doubled.
        /// </summary>
        private static string quoteName(String name)
        {
            return new SqlCommandBuilder().QuoteIdentifier(name);
        }

        /// <summary>
        /// Zwraca wszystkie wpisy dla danej kategorii
        /// </summary>
        /// <param name="view"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public List<PlaceInfo> getAllPlaces(String view, String table, float x, float y)
        {
            util = new Utilities();
            List<PlaceInfo> list = new List<PlaceInfo>();
            connect();
            // No catch here: any SQL error propagates to the caller, while the using block still
            // disposes the connection.
            using (sqlCon)
            {
                sqlCon.Open();
                // The procedure name is derived from table, e.g. table "Park" gives "getAllParks";
                // only @view is sent to it.
                cmd = new SqlCommand("getAll" + table + "s", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@view", view));
                sdr = cmd.ExecuteReader();
                while (sdr.Read())
                {
                    PlaceInfo pi = new PlaceInfo();
                    // Each row read gets status "1"; if the procedure returns no rows, the list
                    // comes back empty.
                    pi.status = "1";
                    // Every row must carry Id, Name, Address, X and Y columns; the reader indexer
                    // throws IndexOutOfRangeException for a missing name.
                    pi.id= util.validDataInt(sdr["Id"]);
                    pi.name = util.validDataString(sdr["Name"]);
                    pi.address = util.validDataString(sdr["Address"]);
                    pi.x= util.validDataDouble(sdr["X"]);
                    pi.y= util.validDataDouble(sdr["Y"]);
                    list.Add(pi);
                }
            }

            return list;
        }

        /// <summary>
        /// Zwraca szczegóły dla danego wpisu
        /// </summary>
        /// <param name="category"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public PlaceDetails getPlaceDetails(String category, int id)
        {
            util = new Utilities();
            // If the procedure returns no row, this object is returned as constructed, without
            // status "1".
            PlaceDetails pd= new PlaceDetails();
            connect();
            using (sqlCon)
            {
                sqlCon.Open();
                // For example, category "Park" calls the procedure "getParkDetails" with the place
                // id.
                cmd = new SqlCommand("get" + category + "Details", sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@id", id));
                sdr = cmd.ExecuteReader();
                while (sdr.Read())
                {
                    // A new object per row means that when several rows come back, the last one is
                    // returned.
                    pd = new PlaceDetails();
                    pd.status = "1";                    
                    pd.id = util.validDataInt(sdr["Id"]);
                    pd.name = util.validDataString(sdr["Name"]);
                    pd.address = util.validDataString(sdr["Address"]);
                    pd.description= util.validDataString(sdr["Description"]);
                    pd.phoneNumber= util.validDataString(sdr["PhoneNumber"]);
                    pd.fax= util.validDataString(sdr["Fax"]);
                    pd.rankPoint = util.validDataDouble(sdr["RankPoint"]);
                    pd.imageURL1 = util.validDataString(sdr["Image1"]);
                    pd.imageURL2 = util.validDataString(sdr["Image2"]);
                    pd.imageURL3 = util.validDataString(sdr["Image3"]);
                    pd.imageURL4 = util.validDataString(sdr["Image4"]);
                    pd.x = util.validDataDouble(sdr["X"]);
                    pd.y = util.validDataDouble(sdr["Y"]);
                    pd.viewLevel = util.validDataInt(sdr["ViewLevel"]);
                }
            }

            return pd;
        }

        /// <summary>
        /// Ocenia miejsce
        /// </summary>
        /// <param name="user"></param>
        /// <param name="category"></param>
        /// <param name="id"></param>
        /// <param name="point"></param>
        public double rank(String user, String category, int id, int point)
        {
            // Returns 0 when the point could not be stored; otherwise the mean of all stored
            // points for the place including the new one, e.g. existing 4 and 5 plus the user's 3
            // gives (4+5+3)/3 = 4.0.
            double rank = 0;
            if (insertRankPoint(category, user, id, point))
            {
                List<int> rankPoint = this.rankPoint(category, id);
                rank = rankCalc(rankPoint);                
            }
            return rank;
        }

        /// <summary>
        /// Zwraca komentarze do danego wpisu
        /// </summary>
        /// <param name="category"type="String"></param>
        /// <param name="placeID"type="int"></param>
        public List<Comment> getPlaceComment(String category, int placeID)
        {
            List<Comment> list = new List<Comment>();
            // Only a placeholder; each row read creates its own Comment, so an empty result gives
            // an empty list.
            Comment c = new Comment();
            connect();
            using (sqlCon)
            {
                sqlCon.Open();

                // For example, category "Park" calls "getParkComment"; rows must supply UserName
                // and Comment columns.
                String query = "get" + category + "Comment";
                cmd = new SqlCommand(query, sqlCon);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@id", placeID));
                sdr = cmd.ExecuteReader();
                while (sdr.Read())
                {
                    c = new Comment();
                    c.status = "1";
                    c.name = util.validDataString(sdr["UserName"]);
                    c.comment = util.validDataString(sdr["Comment"]);
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>
        /// Writes or overwrites a single user's comment and rating for one place and returns
        /// whether the statement ran.
        /// </summary>
        public bool setPlaceComment(String user, String category, int placeID, String comment, int rank){            
		    bool IsSuccess = false;
            // If the existence check itself throws, it reports false, so the INSERT branch is
            // taken.
            if (checkExistRankCommentByUser(user, category, placeID))
            { // wpis juz istnieje
                // The existing row is found by the place id column named category + "Id" together
                // with UserName; both Comment and RankPoint are replaced.
                String query = "UPDATE "
                        +quoteName(category+"Ranking")+" SET Comment = @comment, RankPoint = @rank WHERE "
                        +quoteName(category+"Id")+" = @placeID AND UserName = @userName";
		        try
                {
    		        connect();
                    cmd = new SqlCommand(query, sqlCon);
                    // A null comment throws here, inside the try, so the catch turns it into a
                    // false result.
                    cmd.Parameters.AddWithValue("@comment", comment.ToString());
                    cmd.Parameters.AddWithValue("@rank", rank);
                    cmd.Parameters.AddWithValue("@placeID", placeID);
                    cmd.Parameters.AddWithValue("@userName", user);
                    using (sqlCon)
                    {
                        sqlCon.Open();
                        cmd.ExecuteNonQuery();
                        // This sets the local flag, not the isSuccess property.
                        IsSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    IsSuccess = false;
                }
                finally
                {
                    sqlCon.Close();
                }
            }
            else
            {
                // The positional VALUES list relies on the Ranking table's columns being in the
                // order place id, user name, rank point, comment.
                String query = "INSERT INTO "+quoteName(category+"Ranking")+" VALUES ("
                        + "@placeID, @userName, @rank, @comment)";
		        try
                {
		            connect();
    		        cmd = new SqlCommand(query, sqlCon);
                    cmd.Parameters.AddWithValue("@placeID", placeID);
                    cmd.Parameters.AddWithValue("@userName", (object)user ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@rank", rank);
                    cmd.Parameters.AddWithValue("@comment", (object)comment ?? DBNull.Value);
                    using (sqlCon)
                    {
                        sqlCon.Open();
                        cmd.ExecuteNonQuery();
                        IsSuccess = true;
                    }
                }
                catch (SqlException e)
                {
                    IsSuccess = false;
                }
                finally
                {
                    sqlCon.Close();
                }
            }
		    return IsSuccess;
	    }

        /// <summary>
        /// Returns true when at least one row matches both user and place; the isSuccess property
        /// is set true when the query completes and false when it throws, in which case false is
        /// returned.
        /// </summary>
        private bool checkExistRankCommentByUser(String user, String category, int placeID)
        {
		    bool IsExists = false;
            String query = "SELECT * FROM " + quoteName(category + "Ranking")
                + " WHERE UserName = @userName AND "
                + quoteName(category + "Id") + " = @placeID";

            try
            {
    		    connect();
                cmd = new SqlCommand(query, sqlCon);
                cmd.Parameters.AddWithValue("@userName", user);
                cmd.Parameters.AddWithValue("@placeID", placeID);

                using (sqlCon)
                {
                    sqlCon.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.Read())
                        {
                            if (dr != null)
                            {
                                dr.Close();
                                dr.Dispose();
                            }
                            IsExists = true;
                        }
                        else
                        {
                            if (dr != null)
                            {
                                dr.Close();
                                dr.Dispose();
                            }
                            IsExists = false;
                        }
                    }

                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
            }
            finally
            {
                sqlCon.Close();
            }
		    return IsExists;
	    }

        /// <summary>
        /// Collects the RankPoint value of every ranking row for the place; on an exception it sets
        /// isSuccess false and returns whatever points were read before the failure.
        /// </summary>
        private List<int> rankPoint(String category, int placeId)
        {
            List<int> rankPoint = new List<int>();
            connect();
            String query = "SELECT * FROM " + quoteName(category + "Ranking")
                    + " WHERE " + quoteName(category + "id") + " = @id";
		    try
            {
    		    cmd = new SqlCommand(query, sqlCon);
                cmd.Parameters.AddWithValue("@id", placeId);
                using (sqlCon)
                {
                    sqlCon.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr != null && dr.Read())
                        {
                            if (dr != null)
                            {
                                // The first row was already consumed by the Read in the if, so a
                                // do-while is needed to include it.
                                do
                                {
                                    rankPoint.Add(util.validDataInt(dr["RankPoint"]));
                                }
                                while (dr.Read());
                                dr.Close();
                                dr.Dispose();
                            }
                        }
                        else
                        {
                            if (dr != null)
                            {
                                dr.Close();
                                dr.Dispose();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isSuccess = false;
            }
		    finally 
            {
			    sqlCon.Close();
		    }
		    return rankPoint;
        }

        /// <summary>
        /// Same check-then-write pattern as setPlaceComment, but it only touches the rating: UPDATE
        /// leaves Comment unchanged and a new row gets an empty-string comment.
        /// </summary>
        private bool insertRankPoint(String category, String user, int placeID, int point)
        {
            bool IsSuccess = false;
            if (checkExistRankCommentByUser(user, category, placeID))
            { // wpis juz istnieje
                String query = "UPDATE "
                        + quoteName(category+"Ranking")+" SET RankPoint = @point WHERE "
                        + quoteName(category+"Id")+" = @placeID AND UserName = @userName";
                try
                {
                    connect();
                    
                    cmd = new SqlCommand(query, sqlCon);
                    cmd.Parameters.AddWithValue("@point", point);
                    cmd.Parameters.AddWithValue("@placeID", placeID);
                    cmd.Parameters.AddWithValue("@userName", user);
                    using (sqlCon)
                    {
                        sqlCon.Open();
                        cmd.ExecuteNonQuery();                        
                        IsSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    IsSuccess = false;
                }
                finally
                {
                    sqlCon.Close();
                }
            }
            else {
                String query = "INSERT INTO "+quoteName(category+"Ranking")+" VALUES ("
                        + "@placeID, @userName, @point, '' )";
                try
                {
                    connect();
                    
                    cmd = new SqlCommand(query, sqlCon);
                    cmd.Parameters.AddWithValue("@placeID", placeID);
                    cmd.Parameters.AddWithValue("@userName", (object)user ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@point", point);

                    using (sqlCon)
                    {
                        sqlCon.Open();
                        cmd.ExecuteNonQuery();
                        IsSuccess = true;                        
                    }
                }
                catch (SqlException e)
                {
                    IsSuccess = false;
                }
                finally
                {
                    sqlCon.Close();
                }
            }
		    return IsSuccess;
	    }

        /// <summary>
        /// Arithmetic mean of the points; an empty list returns 0 instead of dividing by zero, and
        /// the double cast keeps fractions, e.g. [4, 5] gives 4.5 rather than 4.
        /// </summary>
        private double rankCalc(List<int> listPoint)
        {
            double rank =0;
            int sum=0;
            for (int i = 0; i < listPoint.Count; i++)
            {
                sum += listPoint.ElementAt(i);
            }
            if (listPoint.Count > 0)
            {
                rank = (double)sum / listPoint.Count;
            }
            return rank;
        }

    }
}
