-- Tables for the framework_business types: oX is stored in pal_X, one column a property
DROP DATABASE IF EXISTS enterprise;
CREATE DATABASE enterprise CHARACTER SET utf8mb4;
USE enterprise;

CREATE TABLE pal_Setup (
  recId INT AUTO_INCREMENT PRIMARY KEY,
  code VARCHAR(50) NOT NULL DEFAULT '', licenceKey VARCHAR(100) NOT NULL DEFAULT '',
  licenceDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, customer VARCHAR(200) NOT NULL DEFAULT '',
  name VARCHAR(100) NOT NULL DEFAULT '', surname VARCHAR(100) NOT NULL DEFAULT '',
  tel VARCHAR(50) NOT NULL DEFAULT '', email VARCHAR(200) NOT NULL DEFAULT '',
  contactMobile VARCHAR(50) NOT NULL DEFAULT '', versionNo VARCHAR(20) NOT NULL DEFAULT '',
  versionDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, typeOfBusiness VARCHAR(100) NOT NULL DEFAULT '',
  country VARCHAR(100) NOT NULL DEFAULT '', countryCode VARCHAR(10) NOT NULL DEFAULT '',
  gmtTimeZone VARCHAR(100) NOT NULL DEFAULT '',
  postalStreet VARCHAR(200) NOT NULL DEFAULT '', postalSuburb VARCHAR(100) NOT NULL DEFAULT '',
  postalCity VARCHAR(100) NOT NULL DEFAULT '', postalCode VARCHAR(20) NOT NULL DEFAULT '',
  vatRegistered TINYINT(1) NOT NULL DEFAULT 0, vatRegistrationNumber VARCHAR(50) NOT NULL DEFAULT '',
  vatRate DECIMAL(10,2) NOT NULL DEFAULT 0, financialYearEnd VARCHAR(20) NOT NULL DEFAULT '',
  vatPeriodStartMonth VARCHAR(20) NOT NULL DEFAULT '',
  physicalStreet VARCHAR(200) NOT NULL DEFAULT '', physicalSuburb VARCHAR(100) NOT NULL DEFAULT '',
  physicalCity VARCHAR(100) NOT NULL DEFAULT '', physicalCode VARCHAR(20) NOT NULL DEFAULT '',
  bankName VARCHAR(100) NOT NULL DEFAULT '', bankAccountNumber VARCHAR(50) NOT NULL DEFAULT '',
  bankBranch VARCHAR(100) NOT NULL DEFAULT '', bankBranchCode VARCHAR(20) NOT NULL DEFAULT '',
  bankSwift VARCHAR(20) NOT NULL DEFAULT '', logoUploaded VARCHAR(100) NOT NULL DEFAULT '',
  dateUpdated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP, isActive TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE pal_Customer LIKE pal_Setup;
ALTER TABLE pal_Customer DROP licenceDate, DROP gmtTimeZone, DROP vatRegistered, DROP vatRate, DROP logoUploaded;

CREATE TABLE pal_SalesItemType (recId INT AUTO_INCREMENT PRIMARY KEY, itemType VARCHAR(100) NOT NULL, isActive TINYINT(1) NOT NULL DEFAULT 1);

CREATE TABLE pal_SalesItem (
  recId INT AUTO_INCREMENT PRIMARY KEY, code VARCHAR(50) NOT NULL, description VARCHAR(200),
  itemType INT NOT NULL, comments VARCHAR(500), unitMeasure VARCHAR(50),
  BuyPriceExcl DECIMAL(12,2) NOT NULL DEFAULT 0, SellPriceExcl DECIMAL(12,2) NOT NULL DEFAULT 0,
  SellPriceIncl DECIMAL(12,2) NOT NULL DEFAULT 0
);

CREATE TABLE pal_TariffRate (recId INT AUTO_INCREMENT PRIMARY KEY, procedureCode VARCHAR(50) NOT NULL);

CREATE TABLE pal_Release (
  recId INT AUTO_INCREMENT PRIMARY KEY, versionNo VARCHAR(20) NOT NULL,
  versionDate DATETIME NOT NULL, ReleaseNotes TEXT, isAvailable TINYINT(1) NOT NULL DEFAULT 1
);

-- The files of a release (scripts.zip, files.zip) that xData.GetVersion hands out
CREATE TABLE pal_ReleaseFile (
  recId INT AUTO_INCREMENT PRIMARY KEY, versionNo VARCHAR(20) NOT NULL,
  fileName VARCHAR(100) NOT NULL, fileData LONGBLOB NOT NULL
);

CREATE TABLE pal_BusinessType (recId INT AUTO_INCREMENT PRIMARY KEY, businessType VARCHAR(100) NOT NULL, sequence INT NOT NULL DEFAULT 0, isActive TINYINT(1) NOT NULL DEFAULT 1);

CREATE TABLE pal_Bank (recId INT AUTO_INCREMENT PRIMARY KEY, BankName VARCHAR(100) NOT NULL);

CREATE TABLE pal_User (recId INT AUTO_INCREMENT PRIMARY KEY, email VARCHAR(200) NOT NULL, password VARCHAR(100) NOT NULL, isSetup TINYINT(1) NOT NULL DEFAULT 0);

INSERT INTO pal_Setup (code, customer, name, surname, email, versionNo, typeOfBusiness, country, countryCode, gmtTimeZone,
  postalStreet, postalCity, vatRegistered, vatRate, financialYearEnd, bankName)
VALUES ('CUST-1', 'Acme Trading', 'Jane', 'Doe', 'jane@localhost', '1.0', 'Retail', 'South Africa', '+27',
  '(UTC+02:00) Africa/Johannesburg', '1 Main Road', 'Cape Town', 1, 15, 'February', 'FNB');
INSERT INTO pal_Customer (code, customer, name, surname, email, versionNo)
VALUES ('CUST-1', 'Acme Trading', 'Jane', 'Doe', 'jane@localhost', '1.0');

INSERT INTO pal_SalesItemType (itemType, isActive) VALUES ('Product', 1), ('Service', 1), ('Discontinued', 0);

INSERT INTO pal_Release (versionNo, versionDate, ReleaseNotes) VALUES
  ('1.0', '2026-01-15', 'First release.'), ('1.1', '2026-06-01', 'Sales items and VAT fixes.');

INSERT INTO pal_BusinessType (businessType, sequence) VALUES ('Retail', 1), ('Services', 2), ('Manufacturing', 3);
INSERT INTO pal_Bank (BankName) VALUES ('ABSA'), ('FNB'), ('Nedbank'), ('Standard Bank');

INSERT INTO pal_User (email, password, isSetup) VALUES ('admin@localhost', 'admin', 1);
