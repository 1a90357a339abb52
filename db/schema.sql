-- The site's database dbo (MariaDB), its login and a few starting rows; re-runnable.
create database if not exists dbo;
create user if not exists 'posweb'@'localhost' identified by 'posweb';
grant select, insert, update on dbo.* to 'posweb'@'localhost';
use dbo;
create table if not exists POS_passwd (MsgId varchar(36) primary key, comcode varchar(10), USER_ID varchar(20),
    SALE_PID varchar(20), SALE_NAME varchar(50), VOID_CODE smallint, CREATE_ID varchar(50), CREATE_DT datetime);
create table if not exists POS_storedat (NO_STORE varchar(10) primary key, NM_STORE varchar(50));
create table if not exists SYS_voidtype (VOID_CODE smallint primary key, VOID_NAME varchar(10));
create table if not exists SYS_user (USER_ID varchar(20) primary key, USER_NAME varchar(50), NO_STORE varchar(10), NO_STORE_HQ varchar(10));
create table if not exists SYS_usermenu (USER_ID varchar(20), MENU_ID varchar(50), primary key (USER_ID, MENU_ID));
insert ignore into POS_storedat values ('S01', '台北店'), ('S02', '台中店');
insert ignore into SYS_voidtype values (0, '否'), (1, '是');
insert ignore into SYS_user values ('store01', '王小明', 'S01', ''), ('hq01', '陳大華', '', 'HQ'), ('guest01', '林小美', 'S02', '');
insert ignore into SYS_usermenu values ('store01', 'ECR_PosPWSetup'), ('hq01', 'ECR_PosPWSetup'), ('guest01', 'MainPage');
insert ignore into POS_passwd values ('seed-1', 'S01', '1001', '1234', '收銀一', 0, '王小明', '2026-01-05'),
    ('seed-2', 'S02', '2001', '5678', '收銀二', 1, '陳大華', '2026-01-05');
