-- The tables of a project file that PropertyControl reads, with only the columns it reads.
CREATE TABLE B_工程项目信息表 (项目名称 TEXT, 设计单位 TEXT, 编制单位 TEXT);
CREATE TABLE S_版本描述表 (IID INTEGER, 版本字串 TEXT);
CREATE TABLE B_单项工程基本信息表 (单项工程ID INTEGER, 工程名称 TEXT, 审核人 TEXT, 编制人 TEXT, 设计人 TEXT, 编制日期 DATETIME, 设计负责人 TEXT, 建设单位 TEXT, 删除标记 INTEGER);
