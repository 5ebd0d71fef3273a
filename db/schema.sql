-- Schemat bazy BackEnd dla MariaDB (zastepstwo za SQL Server); kazde ladowanie tworzy wszystko od nowa.
DROP DATABASE IF EXISTS BackEnd;
CREATE DATABASE BackEnd;
USE BackEnd;

DROP USER IF EXISTS backend;
CREATE USER backend IDENTIFIED BY 'backend';
GRANT ALL ON BackEnd.* TO backend;

CREATE TABLE Users (
    UserName VARCHAR(50) PRIMARY KEY,
    Password VARCHAR(50)
);

CREATE TABLE Groups (
    GroupName VARCHAR(50) PRIMARY KEY,
    GroupPass VARCHAR(50)
);

CREATE TABLE User_Group (
    UserName VARCHAR(50),
    GroupName VARCHAR(50),
    Info VARCHAR(200),
    PRIMARY KEY (UserName, GroupName),
    FOREIGN KEY (UserName) REFERENCES Users (UserName),
    FOREIGN KEY (GroupName) REFERENCES Groups (GroupName)
);

CREATE TABLE Restaurant (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(100),
    Address VARCHAR(200),
    Description VARCHAR(1000),
    PhoneNumber VARCHAR(30),
    Fax VARCHAR(30),
    Image1 VARCHAR(200),
    Image2 VARCHAR(200),
    Image3 VARCHAR(200),
    Image4 VARCHAR(200),
    X DOUBLE,
    Y DOUBLE,
    ViewLevel INT
);

CREATE TABLE RestaurantRanking (
    RestaurantId INT,
    UserName VARCHAR(50),
    RankPoint INT,
    Comment VARCHAR(1000),
    PRIMARY KEY (RestaurantId, UserName)
);

CREATE PROCEDURE getAllRestaurants(IN view INT)
    SELECT Restaurant.Id, Restaurant.Name, Restaurant.Address, Restaurant.X, Restaurant.Y
    FROM Restaurant WHERE Restaurant.ViewLevel <= view;

CREATE PROCEDURE getRestaurantDetails(IN id INT)
    SELECT Restaurant.*,
        (SELECT AVG(RestaurantRanking.RankPoint) FROM RestaurantRanking
         WHERE RestaurantRanking.RestaurantId = Restaurant.Id) AS RankPoint
    FROM Restaurant WHERE Restaurant.Id = id;

CREATE PROCEDURE getRestaurantComment(IN id INT)
    SELECT RestaurantRanking.UserName, RestaurantRanking.Comment FROM RestaurantRanking
    WHERE RestaurantRanking.RestaurantId = id AND RestaurantRanking.Comment <> '';

INSERT INTO Restaurant (Name, Address, Description, PhoneNumber, Fax, Image1, Image2, Image3, Image4, X, Y, ViewLevel) VALUES
    ('Pod Lipami', 'ul. Lipowa 1', 'Kuchnia polska', '123 456 789', '123 456 780',
     'lipy1.jpg', 'lipy2.jpg', 'lipy3.jpg', 'lipy4.jpg', 52.2297, 21.0122, 0),
    ('Zlota Rybka', 'ul. Morska 7', 'Ryby i owoce morza', '987 654 321', '',
     'rybka1.jpg', 'rybka2.jpg', '', '', 54.3520, 18.6466, 0);
