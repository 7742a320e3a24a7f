/*
 * Holds the integer codes used by the host layer as named compile-time constants, grouped into
 * single-bit flags, command numbers, kind numbers, mode numbers and type numbers. No group is an
 * enum, so any int can be passed where one of these codes is expected, and the compiler does not
 * check that a value belongs to its group. Every constant is internal and const, so the C#
 * compiler copies its value into each use site within this assembly, and changing a value takes
 * effect only after that assembly is rebuilt. The class holds no state and cannot be instantiated
 * from outside.
 */
namespace FendaLin.Basic.Host.Internal {
	/// <summary>
	/// A top-level class with no access modifier is internal to its assembly. Its members are
	/// reached as CommandCodes.Name, and the private constructor at the end blocks instances.
	/// </summary>
	class CommandCodes {
		/// <summary>
		/// Each Flag constant except Flag0280 has exactly one bit set, and each name's hex digits
		/// equal its value. Flags combine with bitwise OR and are tested with AND: for example
		/// (0x0001 | 0x0010) &amp; 0x0010 gives 0x0010, so that test is nonzero.
		/// </summary>
		internal const int Flag0001 = 0x0001;
		internal const int Flag0002 = 0x0002;
		internal const int Flag0004 = 0x0004;
		internal const int Flag0008 = 0x0008;
		internal const int Flag0010 = 0x0010;
		internal const int Flag0020 = 0x0020;
		internal const int Flag0040 = 0x0040;
		internal const int Flag0080 = 0x0080;
		internal const int Flag0100 = 0x0100;
		/// <summary>
		/// After 0x0200 the single-bit series jumps to 0x1000. No constant here has the bit 0x0400
		/// or 0x0800, so a combined value holding those bits cannot be built from these names
		/// alone.
		/// </summary>
		internal const int Flag0200 = 0x0200;
		/// <summary>
		/// Flag0280 is two bits at once: 0x0200 | 0x0080, which is 512 + 128 = 640. The test (v
		/// &amp; Flag0280) != 0 is true when either Flag0200 or Flag0080 is set, while (v &amp;
		/// Flag0280) == Flag0280 needs both. For a value with only one of the two bits, the two
		/// forms give different results.
		/// </summary>
		internal const int Flag0280 = 0x0280;
		internal const int Flag1000 = 0x1000;
		internal const int Flag2000 = 0x2000;
		internal const int Flag4000 = 0x4000;
		/// <summary>
		/// Flag8000 is 32768 as an int, one above short.MaxValue. An unchecked cast to a 16-bit
		/// short turns it into -32768, and a checked cast throws OverflowException.
		/// </summary>
		internal const int Flag8000 = 0x8000;

		/// <summary>
		/// Command constants are decimal, and each name's digits equal its value. This group runs
		/// from 1280 (0x0500) through 1310, with no constant for 1295, so code that walks the range
		/// by incrementing must not assume every number has a name.
		/// </summary>
		internal const int Command1280 = 1280;
		internal const int Command1281 = 1281;
		internal const int Command1282 = 1282;
		internal const int Command1283 = 1283;
		internal const int Command1284 = 1284;
		internal const int Command1285 = 1285;
		internal const int Command1286 = 1286;
		internal const int Command1287 = 1287;
		internal const int Command1288 = 1288;
		internal const int Command1289 = 1289;
		internal const int Command1290 = 1290;
		internal const int Command1291 = 1291;
		internal const int Command1292 = 1292;
		internal const int Command1293 = 1293;
		internal const int Command1294 = 1294;
		internal const int Command1296 = 1296;
		internal const int Command1297 = 1297;
		internal const int Command1298 = 1298;
		internal const int Command1299 = 1299;
		internal const int Command1300 = 1300;
		internal const int Command1301 = 1301;
		internal const int Command1302 = 1302;
		internal const int Command1303 = 1303;
		internal const int Command1304 = 1304;
		internal const int Command1305 = 1305;
		internal const int Command1306 = 1306;
		internal const int Command1307 = 1307;
		internal const int Command1308 = 1308;
		internal const int Command1309 = 1309;
		internal const int Command1310 = 1310;

		/// <summary>
		/// This group runs from 1312 to 1348. No constant has the value 1311, so this group and the
		/// one above do not join.
		/// </summary>
		internal const int Command1312 = 1312;
		internal const int Command1313 = 1313;
		internal const int Command1314 = 1314;
		internal const int Command1315 = 1315;
		internal const int Command1316 = 1316;
		internal const int Command1317 = 1317;
		internal const int Command1318 = 1318;
		internal const int Command1319 = 1319;
		internal const int Command1320 = 1320;
		internal const int Command1321 = 1321;
		internal const int Command1322 = 1322;
		internal const int Command1323 = 1323;
		internal const int Command1324 = 1324;
		internal const int Command1325 = 1325;
		internal const int Command1326 = 1326;
		internal const int Command1327 = 1327;
		internal const int Command1328 = 1328;
		internal const int Command1329 = 1329;
		internal const int Command1330 = 1330;
		internal const int Command1331 = 1331;
		internal const int Command1332 = 1332;
		internal const int Command1333 = 1333;
		internal const int Command1334 = 1334;
		internal const int Command1335 = 1335;
		internal const int Command1336 = 1336;
		internal const int Command1337 = 1337;
		internal const int Command1338 = 1338;
		internal const int Command1339 = 1339;
		internal const int Command1340 = 1340;
		internal const int Command1341 = 1341;
		internal const int Command1342 = 1342;
		internal const int Command1343 = 1343;
		internal const int Command1344 = 1344;
		internal const int Command1345 = 1345;
		internal const int Command1346 = 1346;
		internal const int Command1347 = 1347;
		internal const int Command1348 = 1348;

		/// <summary>
		/// This group runs from 1349 through 1407, with no constant for 1358. Together with the
		/// group above, every value from 1312 to 1407 has a name except that single number.
		/// </summary>
		internal const int Command1349 = 1349;
		internal const int Command1350 = 1350;
		internal const int Command1351 = 1351;
		internal const int Command1352 = 1352;
		internal const int Command1353 = 1353;
		internal const int Command1354 = 1354;
		internal const int Command1355 = 1355;
		internal const int Command1356 = 1356;
		internal const int Command1357 = 1357;
		internal const int Command1359 = 1359;
		internal const int Command1360 = 1360;
		internal const int Command1361 = 1361;
		internal const int Command1362 = 1362;
		internal const int Command1363 = 1363;
		internal const int Command1364 = 1364;
		internal const int Command1365 = 1365;
		internal const int Command1366 = 1366;
		internal const int Command1367 = 1367;
		internal const int Command1368 = 1368;
		internal const int Command1369 = 1369;
		internal const int Command1370 = 1370;
		internal const int Command1371 = 1371;
		internal const int Command1372 = 1372;
		internal const int Command1373 = 1373;
		internal const int Command1374 = 1374;
		internal const int Command1375 = 1375;
		internal const int Command1376 = 1376;
		internal const int Command1377 = 1377;
		internal const int Command1378 = 1378;
		internal const int Command1379 = 1379;
		internal const int Command1380 = 1380;
		internal const int Command1381 = 1381;
		internal const int Command1382 = 1382;
		internal const int Command1383 = 1383;
		internal const int Command1384 = 1384;
		internal const int Command1385 = 1385;
		internal const int Command1386 = 1386;
		internal const int Command1387 = 1387;
		internal const int Command1388 = 1388;
		internal const int Command1389 = 1389;
		internal const int Command1390 = 1390;
		internal const int Command1391 = 1391;
		internal const int Command1392 = 1392;
		internal const int Command1393 = 1393;
		internal const int Command1394 = 1394;
		internal const int Command1395 = 1395;
		internal const int Command1396 = 1396;
		internal const int Command1397 = 1397;
		internal const int Command1398 = 1398;
		internal const int Command1399 = 1399;
		internal const int Command1400 = 1400;
		internal const int Command1401 = 1401;
		internal const int Command1402 = 1402;
		internal const int Command1403 = 1403;
		internal const int Command1404 = 1404;
		internal const int Command1405 = 1405;
		internal const int Command1406 = 1406;
		internal const int Command1407 = 1407;

		/// <summary>
		/// These are declared after higher values, yet 1264 through 1279 end just below 1280. With
		/// the first group they form one run from 1264 to 1310, minus 1295. Declaration order has
		/// no effect on const values or on how they compare.
		/// </summary>
		internal const int Command1264 = 1264;
		internal const int Command1265 = 1265;
		internal const int Command1266 = 1266;
		internal const int Command1267 = 1267;
		internal const int Command1268 = 1268;
		internal const int Command1269 = 1269;
		internal const int Command1270 = 1270;
		internal const int Command1271 = 1271;
		internal const int Command1272 = 1272;
		internal const int Command1273 = 1273;
		internal const int Command1274 = 1274;
		internal const int Command1275 = 1275;
		internal const int Command1276 = 1276;
		internal const int Command1277 = 1277;
		internal const int Command1278 = 1278;
		internal const int Command1279 = 1279;

		/// <summary>
		/// 1536 is 0x0600, so this run of 52 values, 1536 to 1587, starts on a 256 boundary, just
		/// as 1280 (0x0500) does.
		/// </summary>
		internal const int Command1536 = 1536;
		internal const int Command1537 = 1537;
		internal const int Command1538 = 1538;
		internal const int Command1539 = 1539;
		internal const int Command1540 = 1540;
		internal const int Command1541 = 1541;
		internal const int Command1542 = 1542;
		internal const int Command1543 = 1543;
		internal const int Command1544 = 1544;
		internal const int Command1545 = 1545;
		internal const int Command1546 = 1546;
		internal const int Command1547 = 1547;
		internal const int Command1548 = 1548;
		internal const int Command1549 = 1549;
		internal const int Command1550 = 1550;
		internal const int Command1551 = 1551;
		internal const int Command1552 = 1552;
		internal const int Command1553 = 1553;
		internal const int Command1554 = 1554;
		internal const int Command1555 = 1555;
		internal const int Command1556 = 1556;
		internal const int Command1557 = 1557;
		internal const int Command1558 = 1558;
		internal const int Command1559 = 1559;
		internal const int Command1560 = 1560;
		internal const int Command1561 = 1561;
		internal const int Command1562 = 1562;
		internal const int Command1563 = 1563;
		internal const int Command1564 = 1564;
		internal const int Command1565 = 1565;
		internal const int Command1566 = 1566;
		internal const int Command1567 = 1567;
		internal const int Command1568 = 1568;
		internal const int Command1569 = 1569;
		internal const int Command1570 = 1570;
		internal const int Command1571 = 1571;
		internal const int Command1572 = 1572;
		internal const int Command1573 = 1573;
		internal const int Command1574 = 1574;
		internal const int Command1575 = 1575;
		internal const int Command1576 = 1576;
		internal const int Command1577 = 1577;
		internal const int Command1578 = 1578;
		internal const int Command1579 = 1579;
		internal const int Command1580 = 1580;
		internal const int Command1581 = 1581;
		internal const int Command1582 = 1582;
		internal const int Command1583 = 1583;
		internal const int Command1584 = 1584;
		internal const int Command1585 = 1585;
		internal const int Command1586 = 1586;
		internal const int Command1587 = 1587;

		/// <summary>
		/// There are three separate runs here: 1408 and 1409, then 1424 to 1443, then 1504 to 1510.
		/// No constant here has a value from 1410 to 1423 or from 1444 to 1503, and 1504 to 1510
		/// lie just below the 1536 group.
		/// </summary>
		internal const int Command1408 = 1408;
		internal const int Command1409 = 1409;
		internal const int Command1424 = 1424;
		internal const int Command1425 = 1425;
		internal const int Command1426 = 1426;
		internal const int Command1427 = 1427;
		internal const int Command1428 = 1428;
		internal const int Command1429 = 1429;
		internal const int Command1430 = 1430;
		internal const int Command1431 = 1431;
		internal const int Command1432 = 1432;
		internal const int Command1433 = 1433;
		internal const int Command1434 = 1434;
		internal const int Command1435 = 1435;
		internal const int Command1436 = 1436;
		internal const int Command1437 = 1437;
		internal const int Command1438 = 1438;
		internal const int Command1439 = 1439;
		internal const int Command1440 = 1440;
		internal const int Command1441 = 1441;
		internal const int Command1442 = 1442;
		internal const int Command1443 = 1443;
		internal const int Command1504 = 1504;
		internal const int Command1505 = 1505;
		internal const int Command1506 = 1506;
		internal const int Command1507 = 1507;
		internal const int Command1508 = 1508;
		internal const int Command1509 = 1509;
		internal const int Command1510 = 1510;

		/// <summary>
		/// Kind constants start at 0 and run contiguously to 37, then resume at 47 and run to 109.
		/// The values 38 through 46 have no name, so a lookup table indexed by these values would
		/// have a hole there.
		/// </summary>
		internal const int Kind0 = 0;
		internal const int Kind1 = 1;
		internal const int Kind2 = 2;
		internal const int Kind3 = 3;
		internal const int Kind4 = 4;
		internal const int Kind5 = 5;
		internal const int Kind6 = 6;
		internal const int Kind7 = 7;
		internal const int Kind8 = 8;
		internal const int Kind9 = 9;
		internal const int Kind10 = 10;
		internal const int Kind11 = 11;
		internal const int Kind12 = 12;
		internal const int Kind13 = 13;
		internal const int Kind14 = 14;
		internal const int Kind15 = 15;
		internal const int Kind16 = 16;
		internal const int Kind17 = 17;
		internal const int Kind18 = 18;
		internal const int Kind19 = 19;
		internal const int Kind20 = 20;
		internal const int Kind21 = 21;
		internal const int Kind22 = 22;
		internal const int Kind23 = 23;
		internal const int Kind24 = 24;
		internal const int Kind25 = 25;
		internal const int Kind26 = 26;
		internal const int Kind27 = 27;
		internal const int Kind28 = 28;
		internal const int Kind29 = 29;
		/// <summary>
		/// Kind29Alias has the same value as Kind29, so the two names compare equal and can replace
		/// each other in expressions. A switch that lists both as case labels fails to compile with
		/// a duplicate case label error.
		/// </summary>
		internal const int Kind29Alias = 29;
		internal const int Kind30 = 30;
		internal const int Kind31 = 31;
		internal const int Kind32 = 32;
		internal const int Kind33 = 33;
		internal const int Kind34 = 34;
		internal const int Kind35 = 35;
		internal const int Kind36 = 36;
		internal const int Kind37 = 37;
		internal const int Kind47 = 47;
		internal const int Kind48 = 48;
		internal const int Kind49 = 49;
		internal const int Kind50 = 50;
		internal const int Kind51 = 51;
		internal const int Kind52 = 52;
		internal const int Kind53 = 53;
		internal const int Kind54 = 54;
		internal const int Kind55 = 55;
		internal const int Kind56 = 56;
		internal const int Kind57 = 57;
		internal const int Kind58 = 58;
		internal const int Kind59 = 59;
		internal const int Kind60 = 60;
		internal const int Kind61 = 61;
		internal const int Kind62 = 62;
		internal const int Kind63 = 63;
		internal const int Kind64 = 64;
		internal const int Kind65 = 65;
		internal const int Kind66 = 66;
		internal const int Kind67 = 67;
		internal const int Kind68 = 68;
		internal const int Kind69 = 69;
		internal const int Kind70 = 70;
		internal const int Kind71 = 71;
		internal const int Kind72 = 72;
		internal const int Kind73 = 73;
		internal const int Kind74 = 74;
		internal const int Kind75 = 75;
		internal const int Kind76 = 76;
		internal const int Kind77 = 77;
		internal const int Kind78 = 78;
		internal const int Kind79 = 79;
		internal const int Kind80 = 80;
		internal const int Kind81 = 81;
		internal const int Kind82 = 82;
		internal const int Kind83 = 83;
		internal const int Kind84 = 84;
		internal const int Kind85 = 85;
		internal const int Kind86 = 86;
		internal const int Kind87 = 87;
		internal const int Kind88 = 88;
		internal const int Kind89 = 89;
		internal const int Kind90 = 90;
		internal const int Kind91 = 91;
		internal const int Kind92 = 92;
		internal const int Kind93 = 93;
		internal const int Kind94 = 94;
		internal const int Kind95 = 95;
		internal const int Kind96 = 96;
		internal const int Kind97 = 97;
		internal const int Kind98 = 98;
		internal const int Kind99 = 99;
		internal const int Kind100 = 100;
		internal const int Kind101 = 101;
		internal const int Kind102 = 102;
		internal const int Kind103 = 103;
		internal const int Kind104 = 104;
		internal const int Kind105 = 105;
		internal const int Kind106 = 106;
		internal const int Kind107 = 107;
		internal const int Kind108 = 108;
		internal const int Kind109 = 109;
		/// <summary>
		/// The high Kind values end at 32767, which is short.MaxValue (0x7FFF), so each fits a
		/// signed 16-bit field. The lowest is 32753, and 32757 has no constant in this run.
		/// </summary>
		internal const int Kind32753 = 32753;
		internal const int Kind32754 = 32754;
		internal const int Kind32755 = 32755;
		internal const int Kind32756 = 32756;
		internal const int Kind32758 = 32758;
		internal const int Kind32759 = 32759;
		internal const int Kind32760 = 32760;
		internal const int Kind32761 = 32761;
		internal const int Kind32762 = 32762;
		internal const int Kind32763 = 32763;
		internal const int Kind32764 = 32764;
		internal const int Kind32765 = 32765;
		internal const int Kind32766 = 32766;
		internal const int Kind32767 = 32767;

		/// <summary>
		/// Mode constants start at 1, not 0, and run contiguously to 28. A zero-initialized int
		/// field therefore never equals any Mode name, and a check such as value &gt;= Mode1
		/// &amp;&amp; value &lt;= Mode28 accepts exactly the named values.
		/// </summary>
		internal const int Mode1 = 1;
		internal const int Mode2 = 2;
		internal const int Mode3 = 3;
		internal const int Mode4 = 4;
		internal const int Mode5 = 5;
		internal const int Mode6 = 6;
		internal const int Mode7 = 7;
		internal const int Mode8 = 8;
		internal const int Mode9 = 9;
		internal const int Mode10 = 10;
		internal const int Mode11 = 11;
		internal const int Mode12 = 12;
		internal const int Mode13 = 13;
		internal const int Mode14 = 14;
		internal const int Mode15 = 15;
		internal const int Mode16 = 16;
		internal const int Mode17 = 17;
		internal const int Mode18 = 18;
		internal const int Mode19 = 19;
		internal const int Mode20 = 20;
		internal const int Mode21 = 21;
		internal const int Mode22 = 22;
		internal const int Mode23 = 23;
		internal const int Mode24 = 24;
		internal const int Mode25 = 25;
		internal const int Mode26 = 26;
		internal const int Mode27 = 27;
		internal const int Mode28 = 28;


		/// <summary>
		/// Type constants run contiguously from 0 to 40, and Type1000 stands apart. A range check
		/// such as value &lt;= Type40 therefore excludes Type1000 while accepting every other Type
		/// name, and an array indexed by Type would need 1001 slots to hold it.
		/// </summary>
		internal const int Type0 = 0;
		internal const int Type1 = 1;
		internal const int Type2 = 2;
		internal const int Type3 = 3;
		internal const int Type4 = 4;
		internal const int Type5 = 5;
		internal const int Type6 = 6;
		internal const int Type7 = 7;
		internal const int Type8 = 8;
		internal const int Type9 = 9;
		internal const int Type10 = 10;
		internal const int Type11 = 11;
		internal const int Type12 = 12;
		internal const int Type13 = 13;
		internal const int Type14 = 14;
		internal const int Type15 = 15;
		internal const int Type16 = 16;
		internal const int Type17 = 17;
		internal const int Type18 = 18;
		internal const int Type19 = 19;
		internal const int Type20 = 20;
		internal const int Type21 = 21;
		internal const int Type22 = 22;
		internal const int Type23 = 23;
		internal const int Type24 = 24;
		internal const int Type25 = 25;
		internal const int Type26 = 26;
		internal const int Type27 = 27;
		internal const int Type28 = 28;
		internal const int Type29 = 29;
		internal const int Type30 = 30;
		internal const int Type31 = 31;
		internal const int Type32 = 32;
		internal const int Type33 = 33;
		internal const int Type34 = 34;
		internal const int Type35 = 35;
		internal const int Type36 = 36;
		internal const int Type37 = 37;
		internal const int Type38 = 38;
		internal const int Type39 = 39;
		internal const int Type40 = 40;
		internal const int Type1000 = 1000;

		/// <summary>
		/// This private parameterless constructor suppresses the public default constructor that C#
		/// would otherwise add, so new CommandCodes() compiles nowhere outside this class. A
		/// non-nested class derived from it cannot compile either, since it has no accessible base
		/// constructor to call.
		/// </summary>
		CommandCodes() { }
	}
}
