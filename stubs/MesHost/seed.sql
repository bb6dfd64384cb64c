-- Seed of MesHost's SQLite database: the lots, tab fields and UI texts that its plug-in object reads.
CREATE TABLE Lot (LotId TEXT, ProductName TEXT, Qty INTEGER, WorkflowStepId TEXT, IsCurrent INTEGER);
INSERT INTO Lot VALUES ('LOT-0001', 'Widget', 100, 'STEP-10', 1);
INSERT INTO Lot VALUES ('LOT-0002', 'Widget', 50, 'STEP-20', 0);
CREATE TABLE TabField (FieldName TEXT, FieldValue TEXT);
INSERT INTO TabField VALUES ('Line', 'L1');
INSERT INTO TabField VALUES ('Shift', 'A');
CREATE TABLE UIText (Owner TEXT, Module TEXT, ControlName TEXT, Text TEXT);
INSERT INTO UIText VALUES ('[Public Text]', 'Save', '', '保存');
INSERT INTO UIText VALUES ('Packing', 'Packing', 'btnPack', '包装');
