-- Template of the database Vault.cs opens (its names as the code has them): receipts keyed by order
-- id, which its REPLACE INTO relies on.
CREATE TABLE LbNtb5v9quBe (mhmytEh7E9xT TEXT PRIMARY KEY, E1sA4UQnG8PJ TEXT, yDpgMdu6k89S TEXT);
