-- Template of the database KPIHelper.cs opens (its names as the code has them): the dialog log.
CREATE TABLE brZQBL3FgNqJ (QGThLsJ9UUv5 TEXT, ps9gPbYv2Gum TEXT, GsqeXNpM5Pof TEXT, MPHYArij7CiC TEXT);
