-- A small sample lead time database on src/schema.sql: valve type 1, product lines 3 and 5, language 1.
INSERT INTO SYS_FACTORY_M VALUES (1, 'Avon', 'AV', 'LT_AV', 1), (2, 'Conde', 'CO', 'LT_CO', 1),
    (3, 'Naples', 'NP', 'LT_NP', 0), (4, 'India', 'IN', 'LT_IN', 1);
INSERT INTO SYS_FACTORY_CONTACTS VALUES
    (1, 'A. Avery', 'avon@example.com', '555-0101', '555-0102', '1 Mill Road'),
    (2, 'C. Conde', 'conde@example.com', '555-0201', '555-0202', '2 River Street'),
    (3, 'N. Noble', 'naples@example.com', '555-0301', '555-0302', '3 Harbour Way'),
    (4, 'I. Iyer', 'india@example.com', '555-0401', '555-0402', '4 Market Lane');
-- Facility 10 is served by Conde; any other facility falls back to Avon.
INSERT INTO SYS_REGION_FACTORY_L VALUES (10, 2);

-- Body and trim run in parallel (lead time 1 always, trim through IS_PARALLEL), the actuator is
-- lead time 14, accessories are multi-option, and 27 to 30 are the level instrument parts.
INSERT INTO SYS_PRODUCT_LEADTIME_QUERY_L VALUES (1, 3, 1, 1, 1), (1, 3, 2, 2, 1), (1, 3, 14, 3, 0), (1, 3, 20, 4, 0),
    (1, 3, 27, 5, 0), (1, 3, 28, 5, 0), (1, 3, 29, 5, 0), (1, 3, 30, 5, 0);
-- Product line 5 is the body and a paint lead time whose stored query takes no parameter.
INSERT INTO SYS_PRODUCT_LEADTIME_QUERY_L VALUES (1, 5, 1, 1, 1), (1, 5, 31, 6, 0);
INSERT INTO SYS_LEADTIME_LNG VALUES (1, 1, 'Body'), (2, 1, 'Trim'), (14, 1, 'Actuator'), (20, 1, 'Accessories'),
    (27, 1, 'Mounting'), (28, 1, 'Vent'), (29, 1, 'Drain'), (30, 1, 'Instruments'), (31, 1, 'Paint');
INSERT INTO SYS_IDX_LEADTIME_ARRAY VALUES (1, 0), (2, 1), (14, 2), (20, 3), (27, 4), (28, 5), (29, 6), (30, 7), (31, 8);
INSERT INTO SYS_LEADTIME_M VALUES (1, 0), (2, 0), (14, 0), (20, 1), (27, 0), (28, 0), (29, 0), (30, 0), (31, 0);
INSERT INTO SYS_QUERY_M VALUES
    (1, 'Body', 'SELECT LT_AV, LT_CO, LT_NP, LT_IN FROM LT_BODY WHERE SIZE_ID = ? AND MATERIAL_ID = ?'),
    (2, 'Trim', 'SELECT LT_AV, LT_CO, LT_IN, IS_PARALLEL FROM LT_TRIM WHERE TRIM_TYPE = ?'),
    (3, 'Actuator', 'SELECT LT_AV, LT_CO, LT_IN FROM LT_ACTUATOR WHERE ACTUATOR_MODEL = ?'),
    (4, 'Accessories', 'SELECT LT_AV, LT_CO, LT_IN FROM LT_ACCY WHERE ACCY_ID = ? AND QTY = ?'),
    (5, 'Level', 'SELECT LT_AV, LT_CO, LT_IN FROM LT_LEVEL WHERE MOUNTING_ID = ?'),
    (6, 'Paint', 'SELECT LT_AV, LT_CO, LT_IN FROM LT_PAINT');
-- Parameters: ARRAY_IDX is a welvolix.Attrib value, or a welvolix.MultiAttrib value for the
-- accessories, whose SUB_IDX picks the id or the quantity from "id:qty".
INSERT INTO SYS_PARM_M VALUES (1, 'SIZE_ID'), (2, 'MATERIAL_ID'), (3, 'TRIM_TYPE'), (4, 'ACTUATOR_MODEL'),
    (5, 'ACCY_ID'), (6, 'QTY'), (7, 'MOUNTING_ID');
INSERT INTO SYS_IDX_PARM_ARRAY VALUES (1, 2, 0), (2, 4, 0), (3, 11, 0), (4, 21, 0), (5, 0, 0), (6, 0, 1), (7, 29, 0);
INSERT INTO SYS_QUERY_PARM_L VALUES (1, 1, 1), (1, 2, 2), (2, 3, 1), (3, 4, 1), (4, 5, 1), (4, 6, 2), (5, 7, 1);

-- The component tables, one column per factory's FACTORY_LT_COL, in weeks, "CF" or "N/A".
CREATE TABLE LT_BODY (SIZE_ID INTEGER, MATERIAL_ID INTEGER, LT_AV TEXT, LT_CO TEXT, LT_NP TEXT, LT_IN TEXT);
INSERT INTO LT_BODY VALUES (2, 4, '6', '4', '1', '3'), (3, 4, '2', 'CF', '1', '5');
CREATE TABLE LT_TRIM (TRIM_TYPE INTEGER, LT_AV TEXT, LT_CO TEXT, LT_IN TEXT, IS_PARALLEL TEXT);
INSERT INTO LT_TRIM VALUES (1, '8', '3', '2', 'Y'), (2, '5', 'n/a', '', 'Y');
CREATE TABLE LT_ACTUATOR (ACTUATOR_MODEL INTEGER, LT_AV TEXT, LT_CO TEXT, LT_IN TEXT);
INSERT INTO LT_ACTUATOR VALUES (3, '2', '3', '1'), (4, 'x', '3', '4');
CREATE TABLE LT_ACCY (ACCY_ID INTEGER, QTY INTEGER, LT_AV TEXT, LT_CO TEXT, LT_IN TEXT);
INSERT INTO LT_ACCY VALUES (5, 2, '1', '2', '1'), (7, 0, '1', '1', '2'), (9, 1, 'CF', 'N/A', '2'),
    (8, 0, 'N/A', 'CF', 'CF'), (6, 1, '0', 'N/A', '0');
CREATE TABLE LT_LEVEL (MOUNTING_ID INTEGER, LT_AV TEXT, LT_CO TEXT, LT_IN TEXT);
INSERT INTO LT_LEVEL VALUES (1, '1', '1', '1');
CREATE TABLE LT_PAINT (LT_AV TEXT, LT_CO TEXT, LT_IN TEXT);
INSERT INTO LT_PAINT VALUES ('1', '2', '1');
