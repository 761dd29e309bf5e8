-- 不平衡报价分析用到的表（SQLite），宿主程序在新建数据库时执行

-- 标段扩展值（DB_PingBiao_BiaoDuan）
CREATE TABLE PingBiao_BiaoDuanExt (BiaoDuanGuid TEXT NOT NULL, ExtName TEXT NOT NULL, ExtValue TEXT, PRIMARY KEY (BiaoDuanGuid, ExtName));
CREATE TABLE PingBiao_BiaoDuan (BiaoDuanGuid TEXT PRIMARY KEY, KongZhiJia REAL, BiaoDi REAL, ZuiGaoXianJia REAL, YuSuanJia REAL);

-- 分部分项清单
CREATE TABLE Tb_PingBiao_FB_Tr (Id TEXT, FBTbGuid TEXT, isValid INTEGER, BJTotalMoney REAL, MoneyOneMeasureFee REAL);
CREATE TABLE Tb_PingBiao_FB_Tb (Id TEXT, FenBuGuid TEXT, ItemGuid TEXT, isValid INTEGER);
CREATE TABLE Tb_PingBiao_FB_FenBu (Id TEXT, BDGuid TEXT, QDCode TEXT);
CREATE TABLE Tb_PingBiao_Sb_ProjectTree (Id TEXT, Guid TEXT, Name TEXT, QDType TEXT, ParentTreeType TEXT, ParentCode TEXT, isDelete INTEGER);
CREATE TABLE Tb_Sb_StrDefined (ItemGuid TEXT, ItemType TEXT, gcl REAL, YunXuFanWei REAL, isDelete INTEGER, isValid INTEGER);

-- 比较基数与错误
CREATE TABLE Tb_PingBiao_FB_FB (BDGuid TEXT, BJToatalMoney REAL, isValid INTEGER);
CREATE TABLE Tb_PingBiao_Bph_CuoShi (BDGuid TEXT, BPHCuoMoney REAL, isValid INTEGER);
CREATE TABLE Tb_PingBiao_Bph_FenBu (BDGuid TEXT, BPHFenBuMoney REAL, ItemType TEXT, isValid INTEGER);
CREATE TABLE Tb_PingBiao_Sz_Error (BDGuid TEXT, CuoShiType TEXT, CuoShiBDZ REAL, HQBJ REAL, istury INTEGER, iszidongpanding INTEGER);

-- 单位工程汇总
CREATE TABLE Tb_PingBiao_DWGCHuiZongBG1 (BiaoDuanGuid TEXT, DanWeiGCNO TEXT, QingDanNO TEXT, JinE REAL);

-- 地区清单项
CREATE TABLE tb_PingBiao_Tb_QingDanItem_GuangDong (BiaoDuan_Guid TEXT, QingDanType TEXT, ZhanGuJiaType TEXT, ZhuangTai TEXT, QingDanItemBQTotalPice REAL);
CREATE TABLE tb_PingBiao_Tb_QingDanItem_GuangXi (BiaoDuan_Guid TEXT, QingDanType TEXT, ZhanGuJiaType TEXT, ZhuangTai TEXT, QingDanItemBQTotalPice REAL);
CREATE TABLE tb_PingBiao_Tb_QingDanItem_GuiZhou (BiaoDuan_Guid TEXT, QingDanType TEXT, ZhanGuJiaType TEXT, ZhuangTai TEXT, QingDanItemBQTotalPice REAL);
CREATE TABLE tb_PingBiao_Tb_QingDanItem_DQHeBei (BiaoDuan_Guid TEXT, QingDanType TEXT, ZhanGuJiaType TEXT, ZhuangTai TEXT, QingDanItemBQTotalPice REAL);
CREATE TABLE Tb_PingBiao_CommonRatioDice (BiaoDuan_Guid TEXT, BianMa TEXT, Type TEXT, ContractorRateMax REAL, ContractorRateMin REAL, QingDanRateMax REAL, QingDanRateMin REAL, AVGRatioMax REAL, AVGRatioMin REAL, AverageOfRate REAL, WhetherOrNot TEXT);

-- 清单、清单项、费率、供应商
CREATE TABLE Tb_QingDan (_id INTEGER PRIMARY KEY, QingDanID TEXT, BiaoDuanGuid TEXT, GysBH TEXT, BaojiaPingbiao REAL, Danjia TEXT, BaojiaPingbiaoGYRZH REAL, GuiGeXingHaoChengBenDanWei TEXT, IsIgnored INTEGER);
CREATE TABLE Tb_QingDanItem (guid TEXT, BiaoDuanGuid TEXT, QingDanID TEXT, Col2 TEXT, COL3 TEXT, Col6 REAL, Col8 REAL, Col9 REAL, Col11 REAL, Remark TEXT, Danjia TEXT, BaojiaPingbiaoGYRZH REAL, GuiGeXingHaoChengBenDanWei TEXT, IsIgnored INTEGER);
CREATE TABLE tb_ExpenseRate (TableGuid TEXT, ValueByUser REAL);
CREATE TABLE Tb_Gys (item TEXT);

-- 清单统计
CREATE TABLE QingDanTongJiZiFuChuan (ProjectGuid TEXT, Total REAL, Count INTEGER);
CREATE TABLE Tb8_QingDanTongJi_ZiFuChuan (ProjectGuid TEXT, Total REAL, Count INTEGER);
CREATE TABLE Tb6_QingDanTongJi (ProjectGuid TEXT, Total REAL, Count INTEGER);
CREATE TABLE QingDanItem_TongJiZeroZiFuChuan (ProjectGuid TEXT, Total REAL, Count INTEGER);
CREATE TABLE QingDanItem_TongJiZero (ProjectGuid TEXT, Total REAL, Count INTEGER);
