-- MariaDB schema of the POS report (SQL Server's dbo schema is the database dbo) and the rows the page needs to open.
SET NAMES utf8mb4;
CREATE DATABASE IF NOT EXISTS dbo;
USE dbo;

CREATE TABLE IF NOT EXISTS POS_storedat (
  NO_STORE varchar(10) NOT NULL PRIMARY KEY,
  NM_STORE varchar(50) NOT NULL,
  IDX int NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS POS_user (
  USERID varchar(20) NOT NULL PRIMARY KEY,
  NO_STORE varchar(10) NOT NULL DEFAULT '',
  NO_STORE_HQ varchar(10) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS POS_usermenu (
  USERID varchar(20) NOT NULL,
  MENU varchar(50) NOT NULL,
  PRIMARY KEY (USERID, MENU)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS POS_saledat (
  NO_STORE varchar(10) NOT NULL,
  SALEDT date NOT NULL,
  F varchar(20) NOT NULL,
  F_MEMO varchar(100) NOT NULL,
  CLASS_NAME varchar(50) NOT NULL,
  QTY int NOT NULL,
  AMOUNT int NOT NULL,
  KEY (SALEDT, NO_STORE)
) DEFAULT CHARSET=utf8mb4;

CREATE USER IF NOT EXISTS 'pos'@'localhost' IDENTIFIED BY 'pos';
GRANT ALL PRIVILEGES ON dbo.* TO 'pos'@'localhost';

INSERT IGNORE INTO POS_storedat VALUES ('01', '台北店', 1), ('02', '台中店', 2);
INSERT IGNORE INTO POS_user VALUES ('hq', '', '00'), ('s01', '01', '');
INSERT IGNORE INTO POS_usermenu VALUES ('hq', 'CHART_RPT1'), ('s01', 'CHART_RPT1');
