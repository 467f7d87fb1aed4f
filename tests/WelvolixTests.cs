/*
 * Runs the lead-time control against a fresh sample database for every test. Each test checks the
 * strings the control publishes, the rows and cells of its grid's DataTable, which columns are
 * visible and which labels are shown. The constructor builds the database and the default
 * attributes, and Show passes them to ShowLeadTimes. xUnit creates a new instance for each test,
 * so changes to attrId and multiAttrId last only for the rest of that test, through its later Show
 * calls.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelvoLix;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelvoLixTests {
    /// <summary>
    /// Each test puts the control on a form, as the host does, over a new database made from
    /// src/schema.sql and example/sample.sql. The defaults below are the sample's full grid: regional
    /// factory CO (facility 10), totals AV 12, CO 10, IN 7.
    /// </summary>
    public class WelvolixTests : IDisposable {
        /// <summary>
        /// GetTempFileName creates an empty file, which the connection string below names as the
        /// database; Dispose deletes it.
        /// </summary>
        readonly string dbFile = Path.GetTempFileName();
        readonly Form form = new Form();
        readonly welvolix lead = new welvolix();
        readonly int[] attrId = new int[Enum.GetNames(typeof(welvolix.Attrib)).Length];
        /// <summary>
        /// Slot 0 holds the default accessory list; slot 1 stays empty.
        /// </summary>
        readonly string[] multiAttrId = { "5:2,7:0", "" };

        public WelvolixTests() {
            // The ADO.NET provider is named by the LeadTimeDbProvider app setting.
            DbProviderFactory factory = DbProviderFactories.GetFactory(ConfigurationManager.AppSettings["LeadTimeDbProvider"]);
            using(DbConnection conn = factory.CreateConnection()) {
                conn.ConnectionString = "Data Source=" + dbFile;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                // Both scripts run as one command, schema first, so the sample's statements find
                // their tables.
                cmd.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")) +
                                  File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sql"));
                cmd.ExecuteNonQuery();
            }

            attrId[(int)welvolix.Attrib.ValveSizeId] = 2;
            attrId[(int)welvolix.Attrib.MaterialId] = 4;
            attrId[(int)welvolix.Attrib.TrimType] = 1;
            attrId[(int)welvolix.Attrib.ActuatorModel] = 3;
            // The control is placed on a form, and the form is shown before the data source is
            // set.
            form.Controls.Add(lead);
            form.Show();
            lead.SetDataSource(dbFile);
        }

        public void Dispose() {
            form.Dispose();
            File.Delete(dbFile);
        }

        /// <summary>
        /// Language is always 1; the defaults give the sample's full grid.
        /// </summary>
        void Show(int valveType = 1, int productLine = 3, int actuatorType = 2, int facility = 10, bool isValvFast = false, bool resetFactory = false) {
            lead.ShowLeadTimes(valveType, productLine, actuatorType, 1, facility, attrId, multiAttrId, isValvFast, resetFactory);
        }

        T Find<T>(string name) where T : Control {
            // Find searches all nested child controls; [0] throws if no control has that name.
            return (T)lead.Controls.Find(name, true)[0];
        }

        string Results() {
            return lead.sRegLeadTime + " " + lead.sRegFactory + " " + lead.sBestLeadTime + " " + lead.sBestFactory;
        }

        DataRow[] GridRows() {
            // Reads the DataTable bound to the grid, so cells in hidden factory columns such as AV
            // can still be checked.
            return ((DataTable)Find<DataGridView>("dgvLeadTimeTable").DataSource).Rows.Cast<DataRow>().ToArray();
        }

        string[] Components() {
            return GridRows().Select(r => r["Component"].ToString()).ToArray();
        }

        /// <summary>A component row's AV, CO and IN cells, then the best factory's.</summary>
        string Cells(string component) {
            // Single throws unless exactly one row has that component.
            DataRow row = GridRows().Single(r => r["Component"].ToString() == component);
            return row["AV"] + " " + row["CO"] + " " + row["IN"] + " " + row["ValueShortest"];
        }

        string VisibleHeaders() {
            // Gives only the visible columns, in column order, separated by spaces.
            return string.Join(" ", Find<DataGridView>("dgvLeadTimeTable").Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
        }

        [Fact]
        public void ConfiguredValveShowsRegionalAndBestTotals() {
            Show();

            // Regional factory CO totals 10; the smallest total, 7, is at IN, so IN is best.
            Assert.Equal("10 CO 7 IN", Results());
            Assert.Equal(new[] { "Total", "Body", "Actuator", "Accessories" }, Components());
            Assert.Equal("12 10 7 7", Cells("Total"));
            // AV is hidden; only the regional column and the best column marked "**" remain.
            Assert.Equal("Component CO IN**", VisibleHeaders());
            Assert.False(Find<Label>("labNA").Visible);

            // Paint's stored query takes no parameter.
            Show(productLine: 5);
            Assert.Equal("6 CO 4 IN", Results());
            Assert.Equal("1 2 1 1", Cells("Paint"));
        }

        [Fact]
        public void FastTrackLinesShowTheirMessageWithoutTheGrid() {
            Show(productLine: 4, isValvFast: true);
            Assert.Equal("<6 <6", lead.sRegLeadTime + " " + lead.sBestLeadTime);
            Assert.Equal("<6 weeks* (Aftermarket Center)", Find<Label>("labVFMsg1").Text);
            Assert.False(Find<DataGridView>("dgvLeadTimeTable").Visible);

            foreach(int productLine in new[] { 2, 15 }) {
                Show(productLine: productLine, isValvFast: true);
                Assert.Equal("<2 <2", lead.sRegLeadTime + " " + lead.sBestLeadTime);
                Assert.True(Find<Label>("labVFMsg1").Visible);
            }

            Show(productLine: 3, isValvFast: true);
            Assert.Equal("CF CF", lead.sRegLeadTime + " " + lead.sBestLeadTime);
            Assert.True(Find<Label>("labNA").Visible);
            Assert.False(Find<Label>("labVFMsg1").Visible);
        }

        [Fact]
        public void NothingToShowReportsConsultFactory() {
            // A full Show first, so the next call must replace existing results; the regional
            // factory stays CO while the best factory becomes "-".
            Show();
            Show(valveType: -1);
            Assert.Equal("CF CO CF -", Results());
            Assert.True(Find<Label>("labNA").Visible);

            Show(productLine: 0);
            Assert.True(Find<Label>("labNA").Visible);

            Show();
            Show(productLine: 7);
            Assert.Equal("CF CO CF -", Results());
            Assert.True(Find<Label>("labNA").Visible);
        }

        [Fact]
        public void FactoryChosenFromTheListStaysUntilReset() {
            Show();
            ContextMenuStrip menu = Find<DataGridView>("dgvLeadTimeTable").Columns[1].ContextMenuStrip;
            Assert.Equal(3, menu.Items.Count);
            ToolStripItem avon = menu.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("AV - Avon - Contact: A. Avery"));
            // OnItemClicked is protected, so reflection is used to raise ItemClicked as a click
            // would.
            MethodInfo onItemClicked = typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic);

            onItemClicked.Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(avon) });
            Assert.Equal("Component AV IN**", VisibleHeaders());
            // The chosen factory AV survives a later Show with no reset.
            Show();
            Assert.Equal("12 AV 7 IN", Results());
            Assert.Equal("Component AV IN**", VisibleHeaders());

            lead.ResetFactory();
            Show();
            Assert.Equal("10 CO 7 IN", Results());

            onItemClicked.Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(avon) });
            // Passing resetFactory: true undoes the choice, as ResetFactory does.
            Show(resetFactory: true);
            Assert.Equal("10 CO 7 IN", Results());
        }

        /// <summary>
        /// Body and trim are merged by maximum, accessories "9:1,5:2,8:0" by lead time id, and the
        /// cells "x", "n/a", "" and "4" are read as CF, N/A, CF and 4.
        /// </summary>
        [Fact]
        public void ConsultFactoryBlocksAndNotAvailableOverrides() {
            // These override the constructor's defaults for this test only.
            attrId[(int)welvolix.Attrib.ValveSizeId] = 3;
            attrId[(int)welvolix.Attrib.TrimType] = 2;
            attrId[(int)welvolix.Attrib.ActuatorModel] = 4;
            multiAttrId[0] = "9:1,5:2,8:0";

            Show();

            Assert.Equal("5 N/A CF N/A", Cells("Body"));
            Assert.Equal("CF 3 4 3", Cells("Actuator"));
            Assert.Equal("N/A N/A CF N/A", Cells("Accessories"));
            Assert.Equal("N/A N/A CF N/A", Cells("Total"));
            Assert.Equal("N/A CO N/A -", Results());
        }

        [Fact]
        public void ComponentRowsFollowTheConfiguration() {
            // The accessory list "6:1" stays in effect for every later Show in this test.
            multiAttrId[0] = "6:1";
            Show(actuatorType: 8, facility: 99);
            Assert.Equal(new[] { "Total", "Body" }, Components());
            Assert.Equal("8 AV 3 IN", Results());

            // Facility returns to the default 10 here; actuator type 0 leaves out the Actuator
            // row.
            Show(actuatorType: 0);
            Assert.DoesNotContain("Actuator", Components());

            attrId[(int)welvolix.Attrib.LevelMountingID] = 1;
            attrId[(int)welvolix.Attrib.LevelVentConnID] = 2;
            attrId[(int)welvolix.Attrib.LevelDrainConnID] = 2;
            attrId[(int)welvolix.Attrib.LevelPrimaryInstrumentID] = 1;
            Show();
            Assert.Equal(new[] { "Total", "Body", "Actuator", "Mounting", "Vent", "Drain", "Instruments" }, Components());

            // With vent and drain ids of 1, the Vent and Drain rows disappear.
            attrId[(int)welvolix.Attrib.LevelVentConnID] = 1;
            attrId[(int)welvolix.Attrib.LevelDrainConnID] = 1;
            Show();
            Assert.Equal(new[] { "Total", "Body", "Actuator", "Mounting", "Instruments" }, Components());
        }
    }
}
