-- The database of the inventory screens: tables, routines and a small sample. Load with: mariadb < db/lib3.sql
DROP DATABASE IF EXISTS lib3;
CREATE DATABASE lib3;
USE lib3;
CREATE USER IF NOT EXISTS lib3@localhost IDENTIFIED BY 'lib3';
GRANT ALL ON lib3.* TO lib3@localhost;

CREATE TABLE ame_sys_setting (var_key VARCHAR(30) PRIMARY KEY, var_value VARCHAR(50));
CREATE TABLE ame_sys_permission (var_userid VARCHAR(20), var_group VARCHAR(30), var_form VARCHAR(30), var_perm VARCHAR(20));
CREATE TABLE ame_sys_lock (dat_from DATE, dat_to DATE);
CREATE TABLE ame_sys_log (var_module VARCHAR(20), var_action VARCHAR(30), var_id VARCHAR(20), var_userid VARCHAR(20), dat_date DATETIME);
CREATE TABLE ame_sys_class (var_claid VARCHAR(20) PRIMARY KEY, var_name VARCHAR(60));
CREATE TABLE ame_sys_lot (int_lotid INT PRIMARY KEY, var_name VARCHAR(40));
CREATE TABLE ame_ic_uom (var_uomid VARCHAR(10) PRIMARY KEY, var_name VARCHAR(40));
CREATE TABLE ame_ic_loc (var_locid VARCHAR(20) PRIMARY KEY, var_name VARCHAR(60));
CREATE TABLE ame_gl_acc (var_accid VARCHAR(20) PRIMARY KEY, var_name VARCHAR(60));
CREATE TABLE ame_ic_item (var_itemid VARCHAR(20) PRIMARY KEY, var_name VARCHAR(60), var_uomid VARCHAR(10), dbl_price DOUBLE, var_invacc VARCHAR(20));
-- A batch holds a quantity of an item at a location, and its value: unit cost = dbl_value / dbl_qty.
CREATE TABLE ame_sl_ic_batch (int_batch INT PRIMARY KEY, var_itemid VARCHAR(20), var_locid VARCHAR(20), int_lotid INT DEFAULT 0, dbl_qty DOUBLE, dbl_value DOUBLE);
CREATE TABLE ame_ic_iu_type (var_name VARCHAR(40) PRIMARY KEY);
CREATE TABLE ame_ic_iu (var_id VARCHAR(20) PRIMARY KEY, dat_date DATETIME, var_type VARCHAR(40), var_ref VARCHAR(40), var_desc VARCHAR(200), var_claid VARCHAR(20), var_cur VARCHAR(10), var_status VARCHAR(10), int_jid INT, var_create VARCHAR(20), var_modify VARCHAR(20), dat_modify DATETIME);
CREATE TABLE ame_ic_iu_detail (var_id VARCHAR(20), int_no INT, var_itemid VARCHAR(20), var_uomid VARCHAR(10), var_usage VARCHAR(40), var_locid VARCHAR(20), var_claid VARCHAR(20), int_batch INT, dbl_qty DOUBLE, var_accid VARCHAR(20), var_appitem VARCHAR(20), var_appacc VARCHAR(20), int_appbatch INT, var_apploc VARCHAR(20), int_line INT, int_lotid INT, var_rem VARCHAR(200), int_job INT, int_task INT, dbl_amount DOUBLE);
-- What a posted internal usage moved, batch by batch, so that its undo needs no other record.
CREATE TABLE ame_ic_iu_trans (var_id VARCHAR(20), int_batch INT, dbl_qty DOUBLE, dbl_value DOUBLE);
CREATE TABLE ame_gl_je (int_jid INT AUTO_INCREMENT PRIMARY KEY, dat_date DATETIME, var_module VARCHAR(20), var_docid VARCHAR(20), var_desc VARCHAR(200));
CREATE TABLE ame_gl_je_detail (int_jid INT, var_accid VARCHAR(20), dbl_debit DOUBLE, dbl_credit DOUBLE);
CREATE TABLE ame_ic_tem (var_temid VARCHAR(20) PRIMARY KEY, var_module VARCHAR(20), var_name VARCHAR(60));
CREATE TABLE ame_ic_tem_detail (var_temid VARCHAR(20), int_no INT, var_itemid VARCHAR(20), var_usage VARCHAR(40), dbl_qty DOUBLE, var_accid VARCHAR(20));
CREATE TABLE ame_ic_ia (var_id VARCHAR(20) PRIMARY KEY, dat_date DATETIME, var_type VARCHAR(40), var_claid VARCHAR(20), var_desc VARCHAR(200));
CREATE TABLE ame_ic_ia_detail (var_id VARCHAR(20), int_no INT, var_itemid VARCHAR(20), var_uomid VARCHAR(10), var_locid VARCHAR(20), var_claid VARCHAR(20), var_rem VARCHAR(200), int_batch INT, dbl_qty DOUBLE, dbl_cost DOUBLE, int_lotid INT);

DELIMITER //
CREATE FUNCTION AME_FUN_SETTING(P1 VARCHAR(30)) RETURNS VARCHAR(50) READS SQL DATA
RETURN (SELECT var_value FROM ame_sys_setting WHERE var_key = P1)//

-- '' when every item of the record has the stock its rows take at their location, else 'message;flag'.
CREATE FUNCTION AME_FUN_ITEM_NEG(P1 VARCHAR(20), P2 VARCHAR(20), P3 VARCHAR(30)) RETURNS VARCHAR(500) READS SQL DATA
BEGIN
  DECLARE M VARCHAR(400);
  SELECT GROUP_CONCAT(CONCAT(d.var_itemid, ' at ', d.var_locid) SEPARATOR ', ') INTO M
  FROM (SELECT var_itemid, var_locid, SUM(dbl_qty) q FROM ame_ic_iu_detail WHERE var_id = P2 GROUP BY var_itemid, var_locid) d
  WHERE d.q > (SELECT COALESCE(SUM(b.dbl_qty), 0) FROM ame_sl_ic_batch b WHERE b.var_itemid = d.var_itemid AND b.var_locid = d.var_locid);
  RETURN IF(M IS NULL, '', CONCAT('Stock would fall below zero: ', M, '. ;', AME_FUN_SETTING('ALLOW_NEGATIVE')));
END//

CREATE PROCEDURE AME_PRO_DIALOG_IC_IU(P1 VARCHAR(40))
SELECT var_id Id, dat_date Date, var_type Type, var_status Status, var_desc Remark FROM ame_ic_iu
WHERE CONCAT(var_id, ' ', COALESCE(var_desc, '')) LIKE CONCAT('%', P1, '%') ORDER BY var_id//

CREATE PROCEDURE AME_PRO_POST_IC_IU_1(P1 VARCHAR(20), P2 VARCHAR(20), P3 INT, P4 INT, P5 INT)
BEGIN
  DECLARE J INT;
  UPDATE ame_ic_iu_detail d SET int_batch = (SELECT b.int_batch FROM ame_sl_ic_batch b WHERE b.var_itemid = d.var_itemid
    AND b.var_locid = d.var_locid AND d.int_lotid IN (0, b.int_lotid) ORDER BY b.int_batch LIMIT 1) WHERE var_id = P1;
  UPDATE ame_ic_iu_detail d JOIN ame_sl_ic_batch b ON b.int_batch = d.int_batch
    SET d.dbl_amount = IF(b.dbl_qty = 0, 0, ROUND(d.dbl_qty * b.dbl_value / b.dbl_qty, 2)) WHERE d.var_id = P1;
  INSERT INTO ame_ic_iu_trans SELECT P1, int_batch, -dbl_qty, -dbl_amount FROM ame_ic_iu_detail WHERE var_id = P1
    UNION ALL SELECT P1, int_appbatch, 0, dbl_amount FROM ame_ic_iu_detail WHERE var_id = P1 AND var_usage = 'Apply to Item Costing';
  UPDATE ame_sl_ic_batch b JOIN (SELECT int_batch, SUM(dbl_qty) q, SUM(dbl_value) v FROM ame_ic_iu_trans WHERE var_id = P1 GROUP BY int_batch) t
    ON t.int_batch = b.int_batch SET b.dbl_qty = b.dbl_qty + t.q, b.dbl_value = b.dbl_value + t.v;
  INSERT INTO ame_gl_je (dat_date, var_module, var_docid, var_desc) SELECT dat_date, 'IC-IU', var_id, var_desc FROM ame_ic_iu WHERE var_id = P1;
  SET J = LAST_INSERT_ID();
  INSERT INTO ame_gl_je_detail
    SELECT J, IF(var_usage = 'Apply to Item Costing', var_appacc, var_accid), dbl_amount, 0 FROM ame_ic_iu_detail WHERE var_id = P1
    UNION ALL SELECT J, i.var_invacc, 0, d.dbl_amount FROM ame_ic_iu_detail d JOIN ame_ic_item i ON i.var_itemid = d.var_itemid WHERE d.var_id = P1;
  UPDATE ame_ic_iu SET int_jid = J, var_status = 'Posted', var_modify = P2, dat_modify = NOW() WHERE var_id = P1;
END//

CREATE PROCEDURE AME_PRO_POST_IC_IU_2(P1 VARCHAR(20), P2 VARCHAR(20), P3 INT)
BEGIN
  UPDATE ame_sl_ic_batch b JOIN (SELECT int_batch, SUM(dbl_qty) q, SUM(dbl_value) v FROM ame_ic_iu_trans WHERE var_id = P1 GROUP BY int_batch) t
    ON t.int_batch = b.int_batch SET b.dbl_qty = b.dbl_qty - t.q, b.dbl_value = b.dbl_value - t.v;
  DELETE FROM ame_ic_iu_trans WHERE var_id = P1;
  DELETE j, d FROM ame_gl_je j LEFT JOIN ame_gl_je_detail d ON d.int_jid = j.int_jid WHERE j.int_jid = (SELECT int_jid FROM ame_ic_iu WHERE var_id = P1);
  UPDATE ame_ic_iu SET int_jid = NULL, var_status = 'Open', var_modify = P2, dat_modify = NOW() WHERE var_id = P1;
  IF P3 = 1 THEN CALL AME_PRO_POST_IC_IU_1(P1, P2, -1, -1, -1); END IF;
END//

-- P6: the ticked template ids, each quoted, joined by commas.
CREATE PROCEDURE AME_PRO_LOAD_GEN_TEM(P1 VARCHAR(20), P2 VARCHAR(20), P3 VARCHAR(20), P4 VARCHAR(20), P5 VARCHAR(20), P6 VARCHAR(500))
SELECT d.var_itemid `Item Id`, i.var_name `Item Name`, i.var_uomid `Uom Id`, d.var_usage `Usage Type`, P3 `Location Id`, P2 `Class Id`,
  d.dbl_qty Quantity, d.var_accid `Account Id`, a.var_name `Account Name`, NULLIF(P4, '') Job, NULLIF(P5, '') Task
FROM ame_ic_tem t JOIN ame_ic_tem_detail d ON d.var_temid = t.var_temid JOIN ame_ic_item i ON i.var_itemid = d.var_itemid
  LEFT JOIN ame_gl_acc a ON a.var_accid = d.var_accid
WHERE t.var_module = P1 AND FIND_IN_SET(CONCAT('''', t.var_temid, ''''), P6) ORDER BY t.var_temid, d.int_no//
DELIMITER ;

-- Sample
INSERT INTO ame_sys_setting VALUES ('ALLOW_NEGATIVE', '0'), ('DEC_QTY', '2'), ('DEC_COST', '2');
INSERT INTO ame_sys_permission VALUES ('admin', 'GSETUP', 'IC_IU', 'SubAdd'), ('admin', 'GSETUP', 'IC_IU', 'SubModify'),
  ('admin', 'GSETUP', 'IC_IU', 'SubDelete'), ('admin', 'GL_JE', 'GL_JE', 'SubView'),
  ('admin', 'IC_IU', 'internal usage', 'SAVE'), ('admin', 'IC_IU', 'internal usage', 'REPOST'), ('admin', 'IC_IU', 'damage', 'SAVE');
INSERT INTO ame_sys_lock VALUES ('2020-01-01', '2020-12-31');
INSERT INTO ame_sys_class VALUES ('ADM', 'Administration'), ('PRD', 'Production');
INSERT INTO ame_sys_lot VALUES (1, 'LOT-A'), (2, 'LOT-B');
INSERT INTO ame_ic_uom VALUES ('PCS', 'Pieces'), ('BOX', 'Box'), ('KG', 'Kilogram');
INSERT INTO ame_ic_loc VALUES ('MAIN', 'Main store'), ('WS', 'Workshop');
INSERT INTO ame_gl_acc VALUES ('1300', 'Inventory'), ('6100', 'Office supplies'), ('6200', 'Repairs'), ('1310', 'Work in progress');
INSERT INTO ame_ic_item VALUES ('PAPER', 'Copy paper', 'BOX', 30, '1300'), ('GLUE', 'Glue', 'PCS', 4, '1300'), ('STEEL', 'Steel bar', 'KG', 12, '1300');
INSERT INTO ame_sl_ic_batch VALUES (1, 'PAPER', 'MAIN', 0, 50, 1000), (2, 'GLUE', 'MAIN', 1, 20, 60), (3, 'GLUE', 'WS', 2, 10, 35), (4, 'STEEL', 'WS', 0, 100, 800);
INSERT INTO ame_ic_iu_type VALUES ('Consumption'), ('Damage'), ('Apply to Item Costing');
INSERT INTO ame_ic_iu VALUES ('000001', '2026-12-01 09:00', 'internal usage', 'REQ-1', 'Office supplies', 'ADM', 'USD', 'Open', NULL, 'admin', 'admin', NOW());
INSERT INTO ame_ic_iu_detail VALUES ('000001', 1, 'PAPER', 'BOX', 'Consumption', 'MAIN', 'ADM', NULL, 2, '6100', NULL, NULL, NULL, NULL, 1, 0, 'Printer room', NULL, NULL, NULL),
  ('000001', 2, 'GLUE', 'PCS', 'Consumption', 'MAIN', 'ADM', NULL, 3, '6100', NULL, NULL, NULL, NULL, 2, 1, NULL, NULL, NULL, NULL);
INSERT INTO ame_ic_tem VALUES ('OFFICE', 'IC-IU', 'Office month'), ('REPAIR', 'IC-IU', 'Workshop repair');
INSERT INTO ame_ic_tem_detail VALUES ('OFFICE', 1, 'PAPER', 'Consumption', 4, '6100'), ('OFFICE', 2, 'GLUE', 'Consumption', 2, '6100'), ('REPAIR', 1, 'STEEL', 'Consumption', 5, '6200');
INSERT INTO ame_ic_ia VALUES ('IA0001', '2026-11-20', 'inventory adjustment', 'PRD', 'Count difference'), ('IA0002', '2026-11-28', 'opening balance', 'ADM', 'New workshop');
INSERT INTO ame_ic_ia_detail VALUES ('IA0001', 1, 'STEEL', 'KG', 'WS', 'PRD', NULL, 4, -3, 8, 0), ('IA0001', 2, 'GLUE', 'PCS', 'WS', 'PRD', NULL, 3, 2, 3.5, 2),
  ('IA0002', 1, 'PAPER', 'BOX', 'WS', 'ADM', 'First stock', 0, 10, 20, 0);
