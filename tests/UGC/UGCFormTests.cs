using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Tests.UGC
{
    public class UGCFormTests
    {
        // Writes value as `width` bits, most significant first, as the server packs a form.
        static void Put(StringBuilder bits, int value, int width)
        {
            for (int i = width - 1; i >= 0; i--)
            {
                bits.Append(((value >> i) & 1) == 1 ? '1' : '0');
            }
        }

        // Pads to whole bytes and encodes the way the server sends a form string.
        static string ToBase64(StringBuilder bits)
        {
            while (bits.Length % 8 != 0)
            {
                bits.Append('0');
            }
            byte[] bytes = new byte[bits.Length / 8];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(bits.ToString(i * 8, 8), 2);
            }
            return Convert.ToBase64String(bytes);
        }

        // An opponent's castle as UGCMapModel receives it: Base64 -> bits (UGCDataParser) ->
        // OppoDefenderForm. Header (map 4 bits, level, 12 card id/level pairs), then two placed
        // units (16-bit x and z, id, level) and no hero.
        [Fact]
        public void OpponentDefenderFormDecodesMapCardsAndPlacements()
        {
            StringBuilder bits = new StringBuilder();
            Put(bits, 3, 4);
            Put(bits, 7, 8);
            for (int slot = 1; slot <= 12; slot++)
            {
                Put(bits, slot == 1 ? 101 : (slot == 12 ? 205 : 0), 8);
                Put(bits, slot == 1 ? 4 : (slot == 12 ? 9 : 0), 8);
            }
            Put(bits, 2, 8);
            Put(bits, 120, 16); Put(bits, 340, 16); Put(bits, 2, 8); Put(bits, 1, 8);
            Put(bits, 65535, 16); Put(bits, 0, 16); Put(bits, 31, 8); Put(bits, 255, 8);
            Put(bits, 0, 8);

            List<int> decoded = new List<int>();
            UGCDataParser.CovertBytes2bits(decoded, Convert.FromBase64String(ToBase64(bits)));
            OppoDefenderForm form = new OppoDefenderForm();
            form.Init(decoded);

            Assert.Equal(3, form.mHeaderInfo.MapId);
            Assert.Equal(7, form.mHeaderInfo.MapLevel);
            Assert.Equal(101, form.mHeaderInfo.MobCardId1);
            Assert.Equal(4, form.mHeaderInfo.MobCardLevel1);
            Assert.Equal(0, form.mHeaderInfo.MobCardId2);
            Assert.Equal(205, form.mHeaderInfo.MobCardId12);
            Assert.Equal(9, form.mHeaderInfo.MobCardLevel12);
            Assert.Equal(2, form.mUnitInfoList.Count);
            Assert.Equal(120, form.mUnitInfoList[0].mX);
            Assert.Equal(340, form.mUnitInfoList[0].mZ);
            Assert.Equal(2, form.mUnitInfoList[0].mUnitId);
            Assert.Equal(65535, form.mUnitInfoList[1].mX);
            Assert.Equal(31, form.mUnitInfoList[1].mUnitId);
            Assert.Equal(255, form.mUnitInfoList[1].mUnitLevel);
            Assert.Empty(form.mHeroInfoList);
        }

        // A form cut short inside a unit: the unit still counts but keeps zeros, so the list
        // length always follows the count the form announced.
        [Fact]
        public void UnitCutShortStaysCountedWithZeros()
        {
            StringBuilder bits = new StringBuilder();
            Put(bits, 1, 4);
            Put(bits, 1, 8);
            Put(bits, 0, 12 * 16);
            Put(bits, 1, 8);
            Put(bits, 99, 16);
            Put(bits, 0, 8);

            List<int> decoded = new List<int>();
            foreach (char c in bits.ToString())
            {
                decoded.Add(c - '0');
            }
            OppoDefenderForm form = new OppoDefenderForm();
            form.Init(decoded);

            Assert.Single(form.mUnitInfoList);
            Assert.Equal(0, form.mUnitInfoList[0].mX);
            Assert.Equal(0, form.mUnitInfoList[0].mUnitId);
        }

        // The text defence code of a castle: version.map.12 cards.placements "z,x,id;" per entry.
        [Fact]
        public void DefenderCodeReadsCardsAndPlacementsZBeforeX()
        {
            DefenderForm form = new DefenderForm("1.4.101,0,0,0,102,0,0,0,103,0,0,7.0,3,72;5,2,36;");

            Assert.Equal(1, form.mVersion);
            Assert.Equal(4, form.mMapId);
            Assert.Equal(101, form.mCardArr[0]);
            Assert.Equal(7, form.mCardArr[11]);
            Assert.Equal(2, form.mServerMapUnitDataList.Count);
            Assert.Equal(0, form.mServerMapUnitDataList[0].mZ);
            Assert.Equal(3, form.mServerMapUnitDataList[0].mX);
            Assert.Equal(72, form.mServerMapUnitDataList[0].mId);
            Assert.Equal(5, form.mServerMapUnitDataList[1].mZ);
            Assert.Equal(36, form.mServerMapUnitDataList[1].mId);
        }

        // A defence code cut off after its map id: the parse error is logged and the map id kept.
        [Fact]
        public void DefenderCodeWithoutCardsKeepsTheMapId()
        {
            DefenderForm form = new DefenderForm("1.4");

            Assert.Equal(4, form.mMapId);
            Assert.Empty(form.mServerMapUnitDataList);
        }
    }
}
