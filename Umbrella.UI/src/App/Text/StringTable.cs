/*
 * Maps each of 375 numbered accessors to a fixed slice of one shared UTF-8 byte buffer, and turns
 * a slice into a string only the first time it is asked for. Each GetStringN checks slot N of a
 * shared cache array. On a miss it passes its own index, byte offset and byte length to
 * DecodeString, which decodes the slice, stores the result in that slot and returns it. Both
 * static arrays must be assigned before any accessor runs: the cache needs at least 375 slots and
 * the buffer at least 8751 bytes. The slices lie end to end in index order, so each offset is the
 * previous offset plus the previous length.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace App.Text {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal partial class StringTable {
    /// <summary>
    /// Holds the bytes of all 375 entries end to end, and every offset and length in this class
    /// counts bytes of this array, not characters. The last slice ends at byte 8751. If the array
    /// is shorter, the accessors whose slices run past its end throw ArgumentOutOfRangeException
    /// from the decoder, and if it is null, any cache miss throws ArgumentNullException. The class
    /// only reads this field, so bytes changed after an entry is cached do not alter the string
    /// already stored for it.
    /// </summary>
    internal static byte[] EncodedData;
    /// <summary>
    /// Slot N holds the decoded text of entry N, and null means not yet decoded. Indices run from 0
    /// to 374, so the array needs at least 375 elements. A null array makes each accessor throw
    /// NullReferenceException on its first read, and a shorter array throws
    /// IndexOutOfRangeException for indices past its end. Setting a slot back to null makes the
    /// next call decode that entry again.
    /// </summary>
    internal static string[] Cache;
    /// <summary>
    /// Decodes one entry and records it; the accessors call it only after finding their slot null.
    /// The index picks the cache slot while offset and length pick the bytes, and nothing here ties
    /// the three together. Each caller must therefore pass its own number as index along with its
    /// own slice, or one entry's text would be cached under another entry's slot.
    /// </summary>
    static string DecodeString (int index, int offset, int length) {
        // Encoding.UTF8.GetString builds a new string from exactly length bytes starting at
        // offset, so entry 1, for example, reads bytes 27 through 38. A length of 0 gives an empty
        // string. A slice that begins or ends inside a multi-byte character comes back with
        // replacement characters rather than an exception, because the default UTF8 encoding
        // substitutes invalid sequences.
        string value= Encoding.UTF8.GetString(EncodedData, offset, length);
        // Storing the string before returning it is what lets later calls skip decoding. The store
        // is a single reference assignment with no lock, so two threads reaching the same empty
        // slot may both decode. Each gets an equal string, and the slot keeps whichever write
        // lands last.
        Cache[index]= value;
        return value;
    }
    /// <summary>
    /// Each accessor uses ?? so a cached string is returned as is and DecodeString runs only while
    /// the slot is null. Entry 0 opens the buffer at offset 0 and takes 27 bytes, covering bytes 0
    /// through 26.
    /// </summary>
    public static string GetString0() => Cache[0]??DecodeString(0, 0, 27);
    /// <summary>
    /// Offset 27 is the end of entry 0, 0 plus 27. The same sum carries down the list: 27 plus 12
    /// gives the 39 used by entry 2, and 39 plus 8 gives the 47 used by entry 3.
    /// </summary>
    public static string GetString1() => Cache[1]??DecodeString(1, 27, 12);
    public static string GetString2() => Cache[2]??DecodeString(2, 39, 8);
    public static string GetString3() => Cache[3]??DecodeString(3, 47, 9);
    public static string GetString4() => Cache[4]??DecodeString(4, 56, 10);
    /// <summary>
    /// Lengths are byte counts, so this 9-byte slice holds 9 characters only when each character is
    /// a single UTF-8 byte; otherwise the returned string is shorter.
    /// </summary>
    public static string GetString5() => Cache[5]??DecodeString(5, 66, 9);
    public static string GetString6() => Cache[6]??DecodeString(6, 75, 8);
    public static string GetString7() => Cache[7]??DecodeString(7, 83, 7);
    public static string GetString8() => Cache[8]??DecodeString(8, 90, 9);
    /// <summary>
    /// Once slot 9 is filled, repeated calls return the same string instance rather than a fresh
    /// copy, so they cost one array read.
    /// </summary>
    public static string GetString9() => Cache[9]??DecodeString(9, 99, 7);
    public static string GetString10() => Cache[10]??DecodeString(10, 106, 9);
    public static string GetString11() => Cache[11]??DecodeString(11, 115, 10);
    public static string GetString12() => Cache[12]??DecodeString(12, 125, 12);
    public static string GetString13() => Cache[13]??DecodeString(13, 137, 8);
    public static string GetString14() => Cache[14]??DecodeString(14, 145, 9);
    /// <summary>
    /// Entry 15 has length 0, so it takes up no bytes and decodes to an empty string; its offset
    /// 154 is the end of entry 14 (145 plus 9). An empty string is not null, so after the first
    /// call the ?? test succeeds and this entry is not decoded again.
    /// </summary>
    public static string GetString15() => Cache[15]??DecodeString(15, 154, 0);
    /// <summary>
    /// Entry 16 starts at the same offset 154 as entry 15 because the zero-length slice before it
    /// uses no bytes; the two do not overlap, since entry 15 reads nothing.
    /// </summary>
    public static string GetString16() => Cache[16]??DecodeString(16, 154, 9);
    public static string GetString17() => Cache[17]??DecodeString(17, 163, 11);
    public static string GetString18() => Cache[18]??DecodeString(18, 174, 10);
    /// <summary>
    /// This 4-byte slice at offset 184 ends at byte 187, so entry 20 picks up at 188.
    /// </summary>
    public static string GetString19() => Cache[19]??DecodeString(19, 184, 4);
    public static string GetString20() => Cache[20]??DecodeString(20, 188, 12);
    public static string GetString21() => Cache[21]??DecodeString(21, 200, 5);
    public static string GetString22() => Cache[22]??DecodeString(22, 205, 9);
    /// <summary>
    /// 214 plus 27 gives 241, the start of entry 24. Changing a length here without moving each
    /// later offset by the same amount would make every following entry read bytes that belong to
    /// its neighbours.
    /// </summary>
    public static string GetString23() => Cache[23]??DecodeString(23, 214, 27);
    public static string GetString24() => Cache[24]??DecodeString(24, 241, 8);
    public static string GetString25() => Cache[25]??DecodeString(25, 249, 8);
    public static string GetString26() => Cache[26]??DecodeString(26, 257, 6);
    public static string GetString27() => Cache[27]??DecodeString(27, 263, 37);
    public static string GetString28() => Cache[28]??DecodeString(28, 300, 6);
    public static string GetString29() => Cache[29]??DecodeString(29, 306, 31);
    public static string GetString30() => Cache[30]??DecodeString(30, 337, 12);
    public static string GetString31() => Cache[31]??DecodeString(31, 349, 15);
    public static string GetString32() => Cache[32]??DecodeString(32, 364, 17);
    public static string GetString33() => Cache[33]??DecodeString(33, 381, 18);
    /// <summary>
    /// Entry 34 reads only 3 bytes, 399 through 401, so entry 35 begins at 402.
    /// </summary>
    public static string GetString34() => Cache[34]??DecodeString(34, 399, 3);
    public static string GetString35() => Cache[35]??DecodeString(35, 402, 10);
    public static string GetString36() => Cache[36]??DecodeString(36, 412, 14);
    public static string GetString37() => Cache[37]??DecodeString(37, 426, 11);
    public static string GetString38() => Cache[38]??DecodeString(38, 437, 35);
    /// <summary>
    /// Entry 39 spans 52 bytes from 472, ending at 523; entry 40 then takes 54 bytes from 524 and
    /// ends at 577.
    /// </summary>
    public static string GetString39() => Cache[39]??DecodeString(39, 472, 52);
    public static string GetString40() => Cache[40]??DecodeString(40, 524, 54);
    public static string GetString41() => Cache[41]??DecodeString(41, 578, 35);
    public static string GetString42() => Cache[42]??DecodeString(42, 613, 37);
    public static string GetString43() => Cache[43]??DecodeString(43, 650, 5);
    public static string GetString44() => Cache[44]??DecodeString(44, 655, 6);
    public static string GetString45() => Cache[45]??DecodeString(45, 661, 6);
    public static string GetString46() => Cache[46]??DecodeString(46, 667, 6);
    public static string GetString47() => Cache[47]??DecodeString(47, 673, 17);
    public static string GetString48() => Cache[48]??DecodeString(48, 690, 29);
    public static string GetString49() => Cache[49]??DecodeString(49, 719, 26);
    public static string GetString50() => Cache[50]??DecodeString(50, 745, 22);
    public static string GetString51() => Cache[51]??DecodeString(51, 767, 28);
    public static string GetString52() => Cache[52]??DecodeString(52, 795, 12);
    public static string GetString53() => Cache[53]??DecodeString(53, 807, 11);
    /// <summary>
    /// Entry 54 is 2 bytes long, 818 and 819, and entry 55 starts at 820.
    /// </summary>
    public static string GetString54() => Cache[54]??DecodeString(54, 818, 2);
    public static string GetString55() => Cache[55]??DecodeString(55, 820, 10);
    public static string GetString56() => Cache[56]??DecodeString(56, 830, 5);
    public static string GetString57() => Cache[57]??DecodeString(57, 835, 8);
    public static string GetString58() => Cache[58]??DecodeString(58, 843, 7);
    public static string GetString59() => Cache[59]??DecodeString(59, 850, 30);
    public static string GetString60() => Cache[60]??DecodeString(60, 880, 16);
    public static string GetString61() => Cache[61]??DecodeString(61, 896, 12);
    public static string GetString62() => Cache[62]??DecodeString(62, 908, 18);
    public static string GetString63() => Cache[63]??DecodeString(63, 926, 15);
    public static string GetString64() => Cache[64]??DecodeString(64, 941, 18);
    public static string GetString65() => Cache[65]??DecodeString(65, 959, 13);
    public static string GetString66() => Cache[66]??DecodeString(66, 972, 13);
    public static string GetString67() => Cache[67]??DecodeString(67, 985, 13);
    public static string GetString68() => Cache[68]??DecodeString(68, 998, 39);
    public static string GetString69() => Cache[69]??DecodeString(69, 1037, 16);
    public static string GetString70() => Cache[70]??DecodeString(70, 1053, 13);
    public static string GetString71() => Cache[71]??DecodeString(71, 1066, 18);
    public static string GetString72() => Cache[72]??DecodeString(72, 1084, 16);
    public static string GetString73() => Cache[73]??DecodeString(73, 1100, 15);
    public static string GetString74() => Cache[74]??DecodeString(74, 1115, 20);
    public static string GetString75() => Cache[75]??DecodeString(75, 1135, 9);
    public static string GetString76() => Cache[76]??DecodeString(76, 1144, 11);
    public static string GetString77() => Cache[77]??DecodeString(77, 1155, 6);
    public static string GetString78() => Cache[78]??DecodeString(78, 1161, 15);
    public static string GetString79() => Cache[79]??DecodeString(79, 1176, 20);
    public static string GetString80() => Cache[80]??DecodeString(80, 1196, 16);
    public static string GetString81() => Cache[81]??DecodeString(81, 1212, 13);
    public static string GetString82() => Cache[82]??DecodeString(82, 1225, 11);
    public static string GetString83() => Cache[83]??DecodeString(83, 1236, 13);
    public static string GetString84() => Cache[84]??DecodeString(84, 1249, 5);
    public static string GetString85() => Cache[85]??DecodeString(85, 1254, 13);
    public static string GetString86() => Cache[86]??DecodeString(86, 1267, 5);
    public static string GetString87() => Cache[87]??DecodeString(87, 1272, 9);
    public static string GetString88() => Cache[88]??DecodeString(88, 1281, 4);
    public static string GetString89() => Cache[89]??DecodeString(89, 1285, 12);
    /// <summary>
    /// Entry 90 is a single byte at 1297. It decodes to one character only if that byte is a
    /// complete UTF-8 character by itself; otherwise the decoder returns a replacement character.
    /// </summary>
    public static string GetString90() => Cache[90]??DecodeString(90, 1297, 1);
    public static string GetString91() => Cache[91]??DecodeString(91, 1298, 5);
    public static string GetString92() => Cache[92]??DecodeString(92, 1303, 9);
    /// <summary>
    /// Entry 93 is also one byte, at 1312, so entry 94 starts at 1313.
    /// </summary>
    public static string GetString93() => Cache[93]??DecodeString(93, 1312, 1);
    public static string GetString94() => Cache[94]??DecodeString(94, 1313, 3);
    public static string GetString95() => Cache[95]??DecodeString(95, 1316, 11);
    public static string GetString96() => Cache[96]??DecodeString(96, 1327, 19);
    public static string GetString97() => Cache[97]??DecodeString(97, 1346, 20);
    public static string GetString98() => Cache[98]??DecodeString(98, 1366, 19);
    public static string GetString99() => Cache[99]??DecodeString(99, 1385, 14);
    public static string GetString100() => Cache[100]??DecodeString(100, 1399, 16);
    public static string GetString101() => Cache[101]??DecodeString(101, 1415, 15);
    public static string GetString102() => Cache[102]??DecodeString(102, 1430, 20);
    public static string GetString103() => Cache[103]??DecodeString(103, 1450, 15);
    public static string GetString104() => Cache[104]??DecodeString(104, 1465, 26);
    public static string GetString105() => Cache[105]??DecodeString(105, 1491, 20);
    public static string GetString106() => Cache[106]??DecodeString(106, 1511, 16);
    public static string GetString107() => Cache[107]??DecodeString(107, 1527, 10);
    public static string GetString108() => Cache[108]??DecodeString(108, 1537, 13);
    public static string GetString109() => Cache[109]??DecodeString(109, 1550, 9);
    /// <summary>
    /// Entry 110 reads 43 bytes from 1559 through 1601, and 1559 plus 43 gives the 1602 used next.
    /// </summary>
    public static string GetString110() => Cache[110]??DecodeString(110, 1559, 43);
    public static string GetString111() => Cache[111]??DecodeString(111, 1602, 23);
    public static string GetString112() => Cache[112]??DecodeString(112, 1625, 29);
    public static string GetString113() => Cache[113]??DecodeString(113, 1654, 20);
    public static string GetString114() => Cache[114]??DecodeString(114, 1674, 28);
    public static string GetString115() => Cache[115]??DecodeString(115, 1702, 14);
    public static string GetString116() => Cache[116]??DecodeString(116, 1716, 15);
    public static string GetString117() => Cache[117]??DecodeString(117, 1731, 18);
    public static string GetString118() => Cache[118]??DecodeString(118, 1749, 10);
    public static string GetString119() => Cache[119]??DecodeString(119, 1759, 13);
    public static string GetString120() => Cache[120]??DecodeString(120, 1772, 18);
    public static string GetString121() => Cache[121]??DecodeString(121, 1790, 21);
    public static string GetString122() => Cache[122]??DecodeString(122, 1811, 18);
    public static string GetString123() => Cache[123]??DecodeString(123, 1829, 9);
    public static string GetString124() => Cache[124]??DecodeString(124, 1838, 4);
    public static string GetString125() => Cache[125]??DecodeString(125, 1842, 6);
    public static string GetString126() => Cache[126]??DecodeString(126, 1848, 5);
    public static string GetString127() => Cache[127]??DecodeString(127, 1853, 9);
    public static string GetString128() => Cache[128]??DecodeString(128, 1862, 21);
    public static string GetString129() => Cache[129]??DecodeString(129, 1883, 11);
    public static string GetString130() => Cache[130]??DecodeString(130, 1894, 14);
    public static string GetString131() => Cache[131]??DecodeString(131, 1908, 8);
    public static string GetString132() => Cache[132]??DecodeString(132, 1916, 6);
    public static string GetString133() => Cache[133]??DecodeString(133, 1922, 8);
    public static string GetString134() => Cache[134]??DecodeString(134, 1930, 6);
    /// <summary>
    /// 1936 plus 13 is 1949, the offset entry 136 reads from.
    /// </summary>
    public static string GetString135() => Cache[135]??DecodeString(135, 1936, 13);
    public static string GetString136() => Cache[136]??DecodeString(136, 1949, 6);
    public static string GetString137() => Cache[137]??DecodeString(137, 1955, 12);
    public static string GetString138() => Cache[138]??DecodeString(138, 1967, 6);
    public static string GetString139() => Cache[139]??DecodeString(139, 1973, 8);
    public static string GetString140() => Cache[140]??DecodeString(140, 1981, 6);
    public static string GetString141() => Cache[141]??DecodeString(141, 1987, 16);
    public static string GetString142() => Cache[142]??DecodeString(142, 2003, 38);
    public static string GetString143() => Cache[143]??DecodeString(143, 2041, 13);
    public static string GetString144() => Cache[144]??DecodeString(144, 2054, 7);
    public static string GetString145() => Cache[145]??DecodeString(145, 2061, 10);
    public static string GetString146() => Cache[146]??DecodeString(146, 2071, 5);
    public static string GetString147() => Cache[147]??DecodeString(147, 2076, 12);
    public static string GetString148() => Cache[148]??DecodeString(148, 2088, 24);
    public static string GetString149() => Cache[149]??DecodeString(149, 2112, 12);
    public static string GetString150() => Cache[150]??DecodeString(150, 2124, 6);
    public static string GetString151() => Cache[151]??DecodeString(151, 2130, 13);
    public static string GetString152() => Cache[152]??DecodeString(152, 2143, 18);
    public static string GetString153() => Cache[153]??DecodeString(153, 2161, 17);
    public static string GetString154() => Cache[154]??DecodeString(154, 2178, 20);
    public static string GetString155() => Cache[155]??DecodeString(155, 2198, 21);
    public static string GetString156() => Cache[156]??DecodeString(156, 2219, 17);
    public static string GetString157() => Cache[157]??DecodeString(157, 2236, 12);
    /// <summary>
    /// Entry 158 covers 51 bytes from 2248, so 2248 plus 51 gives 2299 for entry 159.
    /// </summary>
    public static string GetString158() => Cache[158]??DecodeString(158, 2248, 51);
    public static string GetString159() => Cache[159]??DecodeString(159, 2299, 19);
    public static string GetString160() => Cache[160]??DecodeString(160, 2318, 41);
    public static string GetString161() => Cache[161]??DecodeString(161, 2359, 27);
    public static string GetString162() => Cache[162]??DecodeString(162, 2386, 15);
    public static string GetString163() => Cache[163]??DecodeString(163, 2401, 20);
    public static string GetString164() => Cache[164]??DecodeString(164, 2421, 18);
    public static string GetString165() => Cache[165]??DecodeString(165, 2439, 17);
    public static string GetString166() => Cache[166]??DecodeString(166, 2456, 25);
    public static string GetString167() => Cache[167]??DecodeString(167, 2481, 20);
    public static string GetString168() => Cache[168]??DecodeString(168, 2501, 30);
    public static string GetString169() => Cache[169]??DecodeString(169, 2531, 18);
    public static string GetString170() => Cache[170]??DecodeString(170, 2549, 6);
    public static string GetString171() => Cache[171]??DecodeString(171, 2555, 20);
    public static string GetString172() => Cache[172]??DecodeString(172, 2575, 21);
    public static string GetString173() => Cache[173]??DecodeString(173, 2596, 18);
    public static string GetString174() => Cache[174]??DecodeString(174, 2614, 48);
    public static string GetString175() => Cache[175]??DecodeString(175, 2662, 27);
    public static string GetString176() => Cache[176]??DecodeString(176, 2689, 14);
    public static string GetString177() => Cache[177]??DecodeString(177, 2703, 9);
    public static string GetString178() => Cache[178]??DecodeString(178, 2712, 16);
    public static string GetString179() => Cache[179]??DecodeString(179, 2728, 24);
    public static string GetString180() => Cache[180]??DecodeString(180, 2752, 15);
    /// <summary>
    /// Entry 181 reads 64 bytes, 2767 through 2830, and entry 182 begins at 2831.
    /// </summary>
    public static string GetString181() => Cache[181]??DecodeString(181, 2767, 64);
    public static string GetString182() => Cache[182]??DecodeString(182, 2831, 14);
    public static string GetString183() => Cache[183]??DecodeString(183, 2845, 9);
    public static string GetString184() => Cache[184]??DecodeString(184, 2854, 16);
    public static string GetString185() => Cache[185]??DecodeString(185, 2870, 27);
    public static string GetString186() => Cache[186]??DecodeString(186, 2897, 15);
    /// <summary>
    /// Entry 187 is the first slice over 100 bytes: 108 bytes from 2912, ending at 3019. The string
    /// it returns can have fewer characters than that if any character takes more than one byte.
    /// </summary>
    public static string GetString187() => Cache[187]??DecodeString(187, 2912, 108);
    public static string GetString188() => Cache[188]??DecodeString(188, 3020, 14);
    public static string GetString189() => Cache[189]??DecodeString(189, 3034, 12);
    public static string GetString190() => Cache[190]??DecodeString(190, 3046, 16);
    public static string GetString191() => Cache[191]??DecodeString(191, 3062, 12);
    public static string GetString192() => Cache[192]??DecodeString(192, 3074, 15);
    /// <summary>
    /// 3089 plus 72 gives 3161, the start of entry 194.
    /// </summary>
    public static string GetString193() => Cache[193]??DecodeString(193, 3089, 72);
    public static string GetString194() => Cache[194]??DecodeString(194, 3161, 22);
    public static string GetString195() => Cache[195]??DecodeString(195, 3183, 56);
    public static string GetString196() => Cache[196]??DecodeString(196, 3239, 27);
    public static string GetString197() => Cache[197]??DecodeString(197, 3266, 14);
    public static string GetString198() => Cache[198]??DecodeString(198, 3280, 12);
    public static string GetString199() => Cache[199]??DecodeString(199, 3292, 14);
    public static string GetString200() => Cache[200]??DecodeString(200, 3306, 17);
    public static string GetString201() => Cache[201]??DecodeString(201, 3323, 33);
    public static string GetString202() => Cache[202]??DecodeString(202, 3356, 19);
    public static string GetString203() => Cache[203]??DecodeString(203, 3375, 6);
    public static string GetString204() => Cache[204]??DecodeString(204, 3381, 22);
    public static string GetString205() => Cache[205]??DecodeString(205, 3403, 30);
    public static string GetString206() => Cache[206]??DecodeString(206, 3433, 23);
    public static string GetString207() => Cache[207]??DecodeString(207, 3456, 6);
    public static string GetString208() => Cache[208]??DecodeString(208, 3462, 26);
    public static string GetString209() => Cache[209]??DecodeString(209, 3488, 25);
    public static string GetString210() => Cache[210]??DecodeString(210, 3513, 22);
    public static string GetString211() => Cache[211]??DecodeString(211, 3535, 12);
    public static string GetString212() => Cache[212]??DecodeString(212, 3547, 25);
    public static string GetString213() => Cache[213]??DecodeString(213, 3572, 24);
    public static string GetString214() => Cache[214]??DecodeString(214, 3596, 25);
    /// <summary>
    /// Entry 215 takes 6 bytes, 3621 through 3626, and entry 216 follows at 3627.
    /// </summary>
    public static string GetString215() => Cache[215]??DecodeString(215, 3621, 6);
    public static string GetString216() => Cache[216]??DecodeString(216, 3627, 27);
    public static string GetString217() => Cache[217]??DecodeString(217, 3654, 9);
    public static string GetString218() => Cache[218]??DecodeString(218, 3663, 20);
    public static string GetString219() => Cache[219]??DecodeString(219, 3683, 12);
    public static string GetString220() => Cache[220]??DecodeString(220, 3695, 23);
    public static string GetString221() => Cache[221]??DecodeString(221, 3718, 33);
    public static string GetString222() => Cache[222]??DecodeString(222, 3751, 23);
    public static string GetString223() => Cache[223]??DecodeString(223, 3774, 24);
    public static string GetString224() => Cache[224]??DecodeString(224, 3798, 23);
    public static string GetString225() => Cache[225]??DecodeString(225, 3821, 36);
    public static string GetString226() => Cache[226]??DecodeString(226, 3857, 25);
    public static string GetString227() => Cache[227]??DecodeString(227, 3882, 9);
    public static string GetString228() => Cache[228]??DecodeString(228, 3891, 28);
    public static string GetString229() => Cache[229]??DecodeString(229, 3919, 33);
    public static string GetString230() => Cache[230]??DecodeString(230, 3952, 16);
    public static string GetString231() => Cache[231]??DecodeString(231, 3968, 21);
    public static string GetString232() => Cache[232]??DecodeString(232, 3989, 28);
    public static string GetString233() => Cache[233]??DecodeString(233, 4017, 45);
    public static string GetString234() => Cache[234]??DecodeString(234, 4062, 27);
    public static string GetString235() => Cache[235]??DecodeString(235, 4089, 24);
    public static string GetString236() => Cache[236]??DecodeString(236, 4113, 27);
    public static string GetString237() => Cache[237]??DecodeString(237, 4140, 30);
    public static string GetString238() => Cache[238]??DecodeString(238, 4170, 27);
    public static string GetString239() => Cache[239]??DecodeString(239, 4197, 27);
    public static string GetString240() => Cache[240]??DecodeString(240, 4224, 29);
    public static string GetString241() => Cache[241]??DecodeString(241, 4253, 33);
    public static string GetString242() => Cache[242]??DecodeString(242, 4286, 27);
    /// <summary>
    /// Entry 243 reads 76 bytes from 4313, so entry 244 starts at 4389.
    /// </summary>
    public static string GetString243() => Cache[243]??DecodeString(243, 4313, 76);
    public static string GetString244() => Cache[244]??DecodeString(244, 4389, 24);
    public static string GetString245() => Cache[245]??DecodeString(245, 4413, 29);
    public static string GetString246() => Cache[246]??DecodeString(246, 4442, 29);
    public static string GetString247() => Cache[247]??DecodeString(247, 4471, 27);
    public static string GetString248() => Cache[248]??DecodeString(248, 4498, 24);
    public static string GetString249() => Cache[249]??DecodeString(249, 4522, 18);
    public static string GetString250() => Cache[250]??DecodeString(250, 4540, 18);
    public static string GetString251() => Cache[251]??DecodeString(251, 4558, 21);
    public static string GetString252() => Cache[252]??DecodeString(252, 4579, 12);
    public static string GetString253() => Cache[253]??DecodeString(253, 4591, 21);
    public static string GetString254() => Cache[254]??DecodeString(254, 4612, 46);
    public static string GetString255() => Cache[255]??DecodeString(255, 4658, 12);
    public static string GetString256() => Cache[256]??DecodeString(256, 4670, 6);
    public static string GetString257() => Cache[257]??DecodeString(257, 4676, 15);
    public static string GetString258() => Cache[258]??DecodeString(258, 4691, 16);
    public static string GetString259() => Cache[259]??DecodeString(259, 4707, 27);
    public static string GetString260() => Cache[260]??DecodeString(260, 4734, 20);
    public static string GetString261() => Cache[261]??DecodeString(261, 4754, 9);
    public static string GetString262() => Cache[262]??DecodeString(262, 4763, 12);
    public static string GetString263() => Cache[263]??DecodeString(263, 4775, 18);
    public static string GetString264() => Cache[264]??DecodeString(264, 4793, 6);
    public static string GetString265() => Cache[265]??DecodeString(265, 4799, 36);
    public static string GetString266() => Cache[266]??DecodeString(266, 4835, 27);
    public static string GetString267() => Cache[267]??DecodeString(267, 4862, 15);
    public static string GetString268() => Cache[268]??DecodeString(268, 4877, 15);
    public static string GetString269() => Cache[269]??DecodeString(269, 4892, 18);
    public static string GetString270() => Cache[270]??DecodeString(270, 4910, 20);
    public static string GetString271() => Cache[271]??DecodeString(271, 4930, 33);
    public static string GetString272() => Cache[272]??DecodeString(272, 4963, 21);
    public static string GetString273() => Cache[273]??DecodeString(273, 4984, 60);
    /// <summary>
    /// Entry 274 spans 83 bytes, 5044 through 5126.
    /// </summary>
    public static string GetString274() => Cache[274]??DecodeString(274, 5044, 83);
    public static string GetString275() => Cache[275]??DecodeString(275, 5127, 33);
    public static string GetString276() => Cache[276]??DecodeString(276, 5160, 21);
    public static string GetString277() => Cache[277]??DecodeString(277, 5181, 43);
    public static string GetString278() => Cache[278]??DecodeString(278, 5224, 57);
    public static string GetString279() => Cache[279]??DecodeString(279, 5281, 33);
    /// <summary>
    /// 5314 plus 90 gives 5404 for entry 281.
    /// </summary>
    public static string GetString280() => Cache[280]??DecodeString(280, 5314, 90);
    public static string GetString281() => Cache[281]??DecodeString(281, 5404, 45);
    public static string GetString282() => Cache[282]??DecodeString(282, 5449, 18);
    public static string GetString283() => Cache[283]??DecodeString(283, 5467, 33);
    /// <summary>
    /// Entry 284 reads 109 bytes from 5500 through 5608, and entry 285 starts at 5609.
    /// </summary>
    public static string GetString284() => Cache[284]??DecodeString(284, 5500, 109);
    public static string GetString285() => Cache[285]??DecodeString(285, 5609, 15);
    public static string GetString286() => Cache[286]??DecodeString(286, 5624, 39);
    /// <summary>
    /// Entry 287 takes 128 bytes from 5663; 5663 plus 128 is 5791, the offset of entry 288.
    /// </summary>
    public static string GetString287() => Cache[287]??DecodeString(287, 5663, 128);
    public static string GetString288() => Cache[288]??DecodeString(288, 5791, 12);
    public static string GetString289() => Cache[289]??DecodeString(289, 5803, 21);
    /// <summary>
    /// Entry 290 reads 114 bytes from 5824, ending at 5937.
    /// </summary>
    public static string GetString290() => Cache[290]??DecodeString(290, 5824, 114);
    public static string GetString291() => Cache[291]??DecodeString(291, 5938, 42);
    public static string GetString292() => Cache[292]??DecodeString(292, 5980, 75);
    public static string GetString293() => Cache[293]??DecodeString(293, 6055, 45);
    public static string GetString294() => Cache[294]??DecodeString(294, 6100, 17);
    public static string GetString295() => Cache[295]??DecodeString(295, 6117, 18);
    public static string GetString296() => Cache[296]??DecodeString(296, 6135, 54);
    public static string GetString297() => Cache[297]??DecodeString(297, 6189, 6);
    public static string GetString298() => Cache[298]??DecodeString(298, 6195, 45);
    public static string GetString299() => Cache[299]??DecodeString(299, 6240, 18);
    public static string GetString300() => Cache[300]??DecodeString(300, 6258, 40);
    public static string GetString301() => Cache[301]??DecodeString(301, 6298, 15);
    public static string GetString302() => Cache[302]??DecodeString(302, 6313, 48);
    public static string GetString303() => Cache[303]??DecodeString(303, 6361, 15);
    public static string GetString304() => Cache[304]??DecodeString(304, 6376, 21);
    public static string GetString305() => Cache[305]??DecodeString(305, 6397, 18);
    public static string GetString306() => Cache[306]??DecodeString(306, 6415, 36);
    public static string GetString307() => Cache[307]??DecodeString(307, 6451, 30);
    public static string GetString308() => Cache[308]??DecodeString(308, 6481, 56);
    public static string GetString309() => Cache[309]??DecodeString(309, 6537, 9);
    public static string GetString310() => Cache[310]??DecodeString(310, 6546, 30);
    public static string GetString311() => Cache[311]??DecodeString(311, 6576, 24);
    /// <summary>
    /// 6600 plus 105 gives 6705, where entry 313 begins.
    /// </summary>
    public static string GetString312() => Cache[312]??DecodeString(312, 6600, 105);
    public static string GetString313() => Cache[313]??DecodeString(313, 6705, 48);
    public static string GetString314() => Cache[314]??DecodeString(314, 6753, 51);
    public static string GetString315() => Cache[315]??DecodeString(315, 6804, 51);
    public static string GetString316() => Cache[316]??DecodeString(316, 6855, 36);
    /// <summary>
    /// Entry 317 is the longest slice at 152 bytes, 6891 through 7042, so it costs the most to
    /// decode on a first call. Later calls read it from the cache like any other entry.
    /// </summary>
    public static string GetString317() => Cache[317]??DecodeString(317, 6891, 152);
    public static string GetString318() => Cache[318]??DecodeString(318, 7043, 41);
    public static string GetString319() => Cache[319]??DecodeString(319, 7084, 51);
    public static string GetString320() => Cache[320]??DecodeString(320, 7135, 33);
    public static string GetString321() => Cache[321]??DecodeString(321, 7168, 24);
    public static string GetString322() => Cache[322]??DecodeString(322, 7192, 27);
    public static string GetString323() => Cache[323]??DecodeString(323, 7219, 9);
    public static string GetString324() => Cache[324]??DecodeString(324, 7228, 27);
    public static string GetString325() => Cache[325]??DecodeString(325, 7255, 45);
    public static string GetString326() => Cache[326]??DecodeString(326, 7300, 9);
    public static string GetString327() => Cache[327]??DecodeString(327, 7309, 31);
    public static string GetString328() => Cache[328]??DecodeString(328, 7340, 18);
    public static string GetString329() => Cache[329]??DecodeString(329, 7358, 11);
    /// <summary>
    /// Entry 330 is 3 bytes at 7369, so entry 331 starts at 7372.
    /// </summary>
    public static string GetString330() => Cache[330]??DecodeString(330, 7369, 3);
    public static string GetString331() => Cache[331]??DecodeString(331, 7372, 6);
    public static string GetString332() => Cache[332]??DecodeString(332, 7378, 12);
    public static string GetString333() => Cache[333]??DecodeString(333, 7390, 6);
    public static string GetString334() => Cache[334]??DecodeString(334, 7396, 6);
    public static string GetString335() => Cache[335]??DecodeString(335, 7402, 44);
    public static string GetString336() => Cache[336]??DecodeString(336, 7446, 13);
    public static string GetString337() => Cache[337]??DecodeString(337, 7459, 6);
    public static string GetString338() => Cache[338]??DecodeString(338, 7465, 18);
    public static string GetString339() => Cache[339]??DecodeString(339, 7483, 20);
    public static string GetString340() => Cache[340]??DecodeString(340, 7503, 26);
    public static string GetString341() => Cache[341]??DecodeString(341, 7529, 23);
    public static string GetString342() => Cache[342]??DecodeString(342, 7552, 59);
    public static string GetString343() => Cache[343]??DecodeString(343, 7611, 67);
    public static string GetString344() => Cache[344]??DecodeString(344, 7678, 19);
    public static string GetString345() => Cache[345]??DecodeString(345, 7697, 23);
    public static string GetString346() => Cache[346]??DecodeString(346, 7720, 32);
    public static string GetString347() => Cache[347]??DecodeString(347, 7752, 52);
    public static string GetString348() => Cache[348]??DecodeString(348, 7804, 12);
    public static string GetString349() => Cache[349]??DecodeString(349, 7816, 26);
    /// <summary>
    /// Entry 350 spans 85 bytes from 7842, ending at 7926.
    /// </summary>
    public static string GetString350() => Cache[350]??DecodeString(350, 7842, 85);
    public static string GetString351() => Cache[351]??DecodeString(351, 7927, 36);
    public static string GetString352() => Cache[352]??DecodeString(352, 7963, 15);
    public static string GetString353() => Cache[353]??DecodeString(353, 7978, 30);
    public static string GetString354() => Cache[354]??DecodeString(354, 8008, 87);
    public static string GetString355() => Cache[355]??DecodeString(355, 8095, 6);
    public static string GetString356() => Cache[356]??DecodeString(356, 8101, 28);
    /// <summary>
    /// Entry 357 matches entry 287 in size at 128 bytes; 8129 plus 128 gives 8257 for entry 358.
    /// </summary>
    public static string GetString357() => Cache[357]??DecodeString(357, 8129, 128);
    public static string GetString358() => Cache[358]??DecodeString(358, 8257, 10);
    /// <summary>
    /// Entry 374 is the last one: 8738 plus 13 ends the data at byte 8751, which sets the minimum
    /// buffer size. An entry placed after it would need index 375, offset 8751 and a cache of at
    /// least 376 slots.
    /// </summary>
    public static string GetString359() => Cache[359]??DecodeString(359, 8267, 16);
    /// <summary>
    /// Entry 360 reads 98 bytes from 8283, so entry 361 starts at 8381.
    /// </summary>
    public static string GetString360() => Cache[360]??DecodeString(360, 8283, 98);
    public static string GetString361() => Cache[361]??DecodeString(361, 8381, 37);
    public static string GetString362() => Cache[362]??DecodeString(362, 8418, 69);
    public static string GetString363() => Cache[363]??DecodeString(363, 8487, 36);
    public static string GetString364() => Cache[364]??DecodeString(364, 8523, 14);
    public static string GetString365() => Cache[365]??DecodeString(365, 8537, 16);
    public static string GetString366() => Cache[366]??DecodeString(366, 8553, 40);
    public static string GetString367() => Cache[367]??DecodeString(367, 8593, 6);
    public static string GetString368() => Cache[368]??DecodeString(368, 8599, 33);
    public static string GetString369() => Cache[369]??DecodeString(369, 8632, 9);
    public static string GetString370() => Cache[370]??DecodeString(370, 8641, 36);
    public static string GetString371() => Cache[371]??DecodeString(371, 8677, 13);
    public static string GetString372() => Cache[372]??DecodeString(372, 8690, 38);
    public static string GetString373() => Cache[373]??DecodeString(373, 8728, 10);
    public static string GetString374() => Cache[374]??DecodeString(374, 8738, 13);
}
}
