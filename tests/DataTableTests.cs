/*
 * Two xUnit tests check parsing rules. DictionaryToObject must fill a unitData from one parsed
 * JSON row, and GetAllHeroCharges must split a colon-separated charge string into floats.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xunit;
using Zaltavik;

// Rules the data-table load rests on: a sheet row maps onto its data class.
public class DataTableTests
{
    [Fact]
    public void SheetRowMapsOntoDataClassIgnoringCaseAndConvertingNumbers()
    {
        // UniqueID differs in case from the uniqueID member, and notAProperty matches no member
        // and must be skipped without error.
        IList rows = Json.Deserialize("[{\"UniqueID\":\"ud_1_01\",\"cost\":3,\"moveSpeed\":1.5,\"notAProperty\":7}]") as IList;
        unitData unit = GameDataLoader.DictionaryToObject<unitData>((Dictionary<string, object>)rows[0]);

        Assert.Equal("ud_1_01", unit.uniqueID);
        Assert.Equal(3, unit.cost);
        Assert.Equal(1.5f, unit.moveSpeed);
        Assert.Null(unit.prefabId);
    }

    [Fact]
    public void HeroChargesReadWithAPointWhateverTheCulture()
    {
        CultureInfo before = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so a culture-bound parse of "0.5" would not
        // give 0.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            CommanderData commander = new CommanderData { heroEnergyCharges = "0.5:1.25" };
            Assert.Equal(new List<float> { 0.5f, 1.25f }, commander.GetAllHeroCharges());
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }
}
