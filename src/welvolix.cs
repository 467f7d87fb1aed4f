/*
 * Shows a per-component lead-time breakdown for one product configuration inside a WinForms user
 * control. The data comes from a database reached through a provider factory named in the app
 * settings. ShowLeadTimes drives each refresh: it opens the shared connection, resolves the
 * regional factory, loads the active factories into dtFactoryData and builds one row per
 * component, each from a query whose SQL text and parameter list are themselves read from the
 * database. It then collapses the parallel components into one maximum row, merges rows that
 * repeat a component id, sums per-factory totals and binds a DataTable to the grid. Within one
 * call, the per-factory ArrayLists built by InitFactoryLeadTimeArray (leadTimeVals, totals,
 * maxPLT) and factoryIds share dtFactoryData's row order, so position i means the same factory
 * everywhere. The host reads the results from four public string fields, and a right-click menu
 * changes which single factory column the grid shows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace WelvoLix {
    /// <summary>
    /// Call SetDataSource before ShowLeadTimes. connString starts empty and is copied into the
    /// connection only when OpenDBConnection finds it closed.
    /// </summary>
    public class welvolix : UserControl {
        /// <summary>
        /// Runs the query on a connection the caller has already opened and returns the rows as a
        /// new DataTable, which the caller then owns and disposes. The private lookups below all
        /// pass through here without parameters, so their values are concatenated into the SQL
        /// text.
        /// </summary>
        public static DataTable GetDataTable(DbConnection dataConn, string query) {
            DbCommand cmd = dataConn.CreateCommand();
            cmd.CommandText = query;
            DbDataReader rdr = cmd.ExecuteReader();

            DataTable dt = new DataTable();
            dt.Load(rdr);
            rdr.Close();
            rdr.Dispose();
            cmd.Dispose();

            return dt;
        }

        private const string DEFAULT_CONNSTRING = "Provider=Microsoft.Jet.OLEDB.4.0;jet oledb:database password=PLACEHOLDER_PASSWORD;";
        /// <summary>
        /// These sentinels are negative so they cannot collide with real week counts. CF_VAL is
        /// shown as "CF", NA_VAL as "N/A" and BLANK_VAL as an empty cell. When values are combined,
        /// N/A outranks CF: a blocked CF result turns into N/A if an N/A arrives, while an N/A
        /// result never changes back.
        /// </summary>
        private const int CF_VAL = -9999;
        private const int NA_VAL = -9998;
        private const int BLANK_VAL = -9997;
        /// <summary>
        /// SetToolTips attaches this text as the balloon tooltip of the title label.
        /// </summary>
        private const string DISCLAIMER = "Delivery Guidelines reflect standard materials with managed inventory levels." + 
                                "\n" + "Consult Com-Ops to confirm all orders with quantities of 3 or more, products" +
                                "\n" + "that are out of scope for a particular factory, or for shorter than published" +
                                "\n" + "lead times.  Channel Partners should consult Com-Ops before ordering on a" +
                                "\n" + "factory outside your region.";
        private const string FACTORY_COL_TOOLTIP = "Right-click to select factory.";

        /// <summary>
        /// A single connection object is reused for every query. Each ShowLeadTimes call opens it
        /// and then closes it in its finally block.
        /// </summary>
        private DbConnection leadConnection = dbFactory.CreateConnection();
        private string connString = "";
        /// <summary>
        /// A value of -1 means no factory has been chosen yet, and ShowLeadTimes then adopts the
        /// regional factory. A right-click choice in SelectVisibleColumn overwrites it, and that
        /// choice persists across calls until ResetFactory runs or resetFactory is passed as true.
        /// </summary>
        private int currentFactoryId = -1;
        private int regionalFactoryId = -1;
        /// <summary>
        /// GetFactoryData fills these in dtFactoryData row order, which lets GetFactoryArrayIndex
        /// turn a factory id into the matching slot of any per-factory list.
        /// </summary>
        private int factoryCount;
        private int[] factoryIds;
        /// <summary>
        /// The host reads these after ShowLeadTimes returns. The lead-time strings hold "CF",
        /// "N/A", a week count or a "&lt;n" fast-track value, and the factory strings hold a
        /// factory code or "-".
        /// </summary>
        public string sRegLeadTime = "CF";
        public string sBestLeadTime = "CF";
        public string sRegFactory = "";
        public string sBestFactory = "";
        /// <summary>
        /// Serves as the grid's data source and is rebuilt on every full refresh. The old table is
        /// disposed first.
        /// </summary>
        private DataTable dtLeadTimeTable = new DataTable();
        private DataTable dtFactoryData = new DataTable();
        /// <summary>
        /// CalcTotalLeadTimes writes the per-factory sums here, in dtFactoryData order.
        /// ShowLeadTimes and BuildLeadTimeTableForView read them afterward.
        /// </summary>
        private ArrayList totals = new ArrayList();

        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel pnlData;
        private Panel pnlTotal;
        private Label labTotalTitle;
        private ToolTip ttDisclaimer;
        private ContextMenuStrip cmFactoryList;
        private Label labBestAvailable;
        private Label labNA;
        private Panel pnlDataGrid;
        private Label labVFMsg2;
        private Label labVFMsg1;
        private DataGridView dgvLeadTimeTable;

        /// <summary>
        /// The provider's invariant name comes from the LeadTimeDbProvider app setting, with
        /// System.Data.OleDb as the fallback. Because this is a static initializer, it runs before
        /// the leadConnection field initializer of the first instance, which depends on it.
        /// </summary>
        private static DbProviderFactory dbFactory = DbProviderFactories.GetFactory(ConfigurationManager.AppSettings["LeadTimeDbProvider"] ?? "System.Data.OleDb");

        /// <summary>
        /// Positions in the attrId array passed to ShowLeadTimes. CVGetLeadTimes reads the four
        /// level entries by these positions, and the parmIdx values loaded from the database index
        /// the same array. attrId must therefore be longer than the largest index either of them
        /// uses, or an IndexOutOfRangeException escapes.
        /// </summary>
        public enum Attrib {
            ValveTypeId = 0,
            ValveModelId,
            ValveSizeId,
            RatingClassId,
            MaterialId,
            EndConnId,
            NumStages,
            StudMatl,
            NutMatl,
            BonnetType,
            BonnetMatl,
            TrimType,
            StemMatl,
            BushingMatl,
            DrainPlugType,
            DrainPlugSize,
            PlugType,
            PlugMatl,
            SeatRingType,
            SeatRingMatl,
            LeakageClass,
            ActuatorModel,
            OringMatl,
            RetainerMatl,
            PackingMatl,
            Construction,
            InletSize,
            BellowsMatl,
            ActuatorSizeID,
            LevelMountingID,
            LevelRangeID,
            LevelVentConnID,
            LevelVentSizeID,
            LevelVentRatingID,
            LevelDrainConnID,
            LevelDrainSizeID,
            LevelDrainRatingID,
            LevelInstrumentTypeID,
            LevelTorqueTubeID,
            LevelTempProtectionID,
            LevelPrimaryInstrumentID,
            LevelSecondaryInstrumentID,
            LevelInstrumentHousingMatlID,
        }

        /// <summary>
        /// Positions in the multiAttrId string array. ProcessMultiOptionLeadTime selects the entry
        /// through the first parameter's parmIdx, which comes from the database.
        /// </summary>
        public enum MultiAttrib {
            Accy = 0,
            ITP
        }

        /// <summary>
        /// Factory ids as stored in the database. Only the member with id 1 is used here, as the
        /// regional default when a facility maps to no factory.
        /// </summary>
        public enum Factory {
            Avon = 1,
            Conde,
            Naples,
            India,
            Japan,
            China,
            Mexico,
            ValvFast
        }

        /// <summary>
        /// Selects the dtFactoryData column that GetFactoryId and GetFactoryDataString read. ID has
        /// no case in either switch, so requesting it yields -1 or "".
        /// </summary>
        public enum FactoryDataColumn {
            ID = 1,
            Name,
            Code,
            LT_Col
        }

        /// <summary>
        /// Holds one factory's week count or a sentinel. Because this is a struct, the code copies
        /// it out of an ArrayList, edits the copy and writes it back by index.
        /// </summary>
        public struct LeadTimeVal {
            public int factoryId;
            public int value;
        }

        /// <summary>
        /// Describes one component row. leadTimeVals holds one LeadTimeVal per active factory in
        /// dtFactoryData order. queryTxt is SQL whose result columns are named by each factory's
        /// FACTORY_LT_COL value.
        /// </summary>
        public struct typeLeadTime {
            public int leadTimeId;
            public string leadTimeRef;
            public bool mandatory;
            public int leadTimeIdx;
            public bool isParallel;           //is value stored as the max of all indicated or a sum
            public ArrayList leadTimeVals;    //type LeadTimeVal[]
            public int queryId;
            public string queryName;
            public string queryTxt;
            public bool multiOption;
        }

        /// <summary>
        /// parmIdx indexes attrId, or multiAttrId for multi-option rows. parmSubIdx picks a value
        /// inside one colon-separated group, and parmVal is filled in just before the query runs.
        /// </summary>
        public struct typeParm {
            public int parmId;
            public string parmName;
            public int parmIdx;
            public int parmSubIdx;
            public int parmVal;
        }

        /// <summary>
        /// SetToolTips must run after InitializeComponent because both the tooltip and the title
        /// label are created there.
        /// </summary>
        public welvolix() {
            InitializeComponent();
            SetToolTips();
        }

        ~welvolix() {
            CloseDBConnection();

            if(dtFactoryData != null) {
                dtFactoryData.Clear();
                dtFactoryData.Dispose();
            }

            if(dtLeadTimeTable != null) {
                dtLeadTimeTable.Clear();
                dtLeadTimeTable.Dispose();
            }
        }

        /// <summary>
        /// Does not touch an open connection. The new string takes effect at the next
        /// OpenDBConnection, and the connection is closed at that point because ShowLeadTimes
        /// closes it in its finally block.
        /// </summary>
        public void SetDataSource(string sourceFileName) {
            connString = DEFAULT_CONNSTRING + "Data Source=" + sourceFileName + ";";
        }

        /// <summary>
        /// Recomputes the whole display for one configuration. The output strings are reset to "CF"
        /// and "-" only after the factory data loads, so an earlier failure leaves the previous
        /// call's values in place. Every path that opens the database leaves through the finally
        /// block that closes it.
        /// </summary>
        public void ShowLeadTimes(int valveTypeId, int productLineId, int actuatorTypeId, int langId, int facilityId, 
                                    int[] attrId, String[] multiAttrId, bool isValvFast, bool resetFactory = false) {
            InitDebug();

            ClearOutput();

            // Fast-track lines never touch the database. They show a fixed message and report
            // the same value for the regional and best totals. Example: product line 4 reports
            // "<6" and lines 2 and 15 report "<2". Any other product line shows "Data not
            // available", reports "CF" for both totals and returns.
            if(isValvFast) {
                labNA.Visible = false;

                switch(productLineId) {
                    case 4: {
                            labVFMsg1.Text = "<6 weeks* (Aftermarket Center)";
                            sRegLeadTime = "<6";
                            sBestLeadTime = "<6";
                            break;
                        }
                    case 15:
                    case 2: {
                            labVFMsg1.Text = "<2 weeks* (Aftermarket Center)";
                            sRegLeadTime = "<2";
                            sBestLeadTime = "<2";
                            break;
                        }
                    default: {
                            sRegLeadTime = "CF";
                            sBestLeadTime = "CF";
                            labVFMsg1.Visible = false;
                            labVFMsg2.Visible = false;
                            dgvLeadTimeTable.Visible = true;
                            labNA.Visible = true;
                            this.Update();
                            this.Refresh();
                            return;
                        }
                }

                labVFMsg1.Visible = true;
                labVFMsg2.Visible = true;
                dgvLeadTimeTable.Visible = false;
                this.Update();
                this.Refresh();
                return;
            } else {
                // Restores the grid after an earlier fast-track call hid it.
                labVFMsg1.Visible = false;
                labVFMsg2.Visible = false;
                dgvLeadTimeTable.Visible = true;
                this.Update();
                this.Refresh();
            }

            if(OpenDBConnection() == false) {
                return;
            }

            try {
                regionalFactoryId = GetFactoryFromFacility(facilityId);
                if(regionalFactoryId == 0)                        //if facility not defined, default to factory A
                    regionalFactoryId = (int)Factory.Avon;

                // The single | evaluates both operands. Either way, the factory chosen on an
                // earlier call is kept unless none was chosen or a reset was asked for.
                if((currentFactoryId == -1) | (resetFactory == true)) {
                    currentFactoryId = regionalFactoryId;
                }

                // Must run before any factory lookup, because GetFactoryDataString,
                // InitFactoryLeadTimeArray and GetFactoryArrayIndex all read the data it loads.
                if(GetFactoryData() == false) {
                    return;
                }

                // These defaults are what the host sees if a later step returns early: both totals
                // show "CF", the regional factory is the current factory's code, and there is no
                // best factory.
                sRegLeadTime = "CF";
                sRegFactory = GetFactoryDataString(currentFactoryId, FactoryDataColumn.Code);
                sBestLeadTime = "CF";
                sBestFactory = "-";

                // A negative valve type or a non-positive product line leaves nothing to look up.
                if((valveTypeId < 0) || (productLineId <= 0)) {
                    this.labNA.Visible = true;
                    return;
                } else {
                    this.labNA.Visible = false;
                }

                // The menu is rebuilt on every call, so it always lists the factories just loaded.
                PopulateContextMenu();

                ArrayList leadtimes = CVGetLeadTimes(valveTypeId, productLineId, actuatorTypeId, langId, attrId, multiAttrId);

                if((leadtimes == null) || (leadtimes.Count == 0)) {
                    this.labNA.Visible = true;
                    return;
                } else {
                    this.labNA.Visible = false;
                }

                // The order matters. Parallel rows are collapsed into a single base row at index 0
                // first, and only then are repeated component ids merged, so the merge step never
                // sees the individual parallel rows.
                ProcessParallelLeadTimes(ref leadtimes);
                ProcessNonParallelMultiOptionLeadTimes(ref leadtimes);

                int shortestFactoryId;
                CalcTotalLeadTimes(leadtimes, out shortestFactoryId);

                // If the current factory has no entry in totals (it is no longer active, for
                // example), sRegLeadTime stays "CF".
                foreach(LeadTimeVal v in totals) {
                    if(v.factoryId == currentFactoryId) {
                        sRegLeadTime = (v.value == CF_VAL) ? "CF" : ((v.value == NA_VAL) ? "N/A" : v.value.ToString());
                        sRegFactory = GetFactoryDataString(currentFactoryId, FactoryDataColumn.Code);
                    }

                    if(v.factoryId == shortestFactoryId) {
                        sBestLeadTime = (v.value == CF_VAL) ? "CF" : ((v.value == NA_VAL) ? "N/A" : v.value.ToString());
                        // The best total can be a sentinel only when no factory has a numeric
                        // total, because shortestFactoryId then stays the regional factory. In
                        // that case "-" is reported.
                        sBestFactory = ((v.value == CF_VAL) || (v.value == NA_VAL)) ? "-" : GetFactoryDataString(shortestFactoryId, FactoryDataColumn.Code);
                    }
                }

                // ClearOutput has already unbound the grid, so the old table can be disposed
                // before it is replaced.
                if(dtLeadTimeTable != null) {
                    dtLeadTimeTable.Clear();
                    dtLeadTimeTable.Dispose();
                }

                dtLeadTimeTable = BuildLeadTimeTableForView(leadtimes, shortestFactoryId);

                if((dtLeadTimeTable == null) || (dtLeadTimeTable.Rows.Count == 0)) {
                    this.labNA.Visible = true;
                    return;
                } else {
                    this.labNA.Visible = false;
                }

                // Binds the table and restricts the grid to the current factory column plus the
                // best-value column.
                SetupDataGridView(shortestFactoryId);
                return;
            } finally {
                CloseDBConnection();
            }
        }

        public void InitDebug() {
        }

        /// <summary>
        /// Unbinds the grid so that the table it showed can be disposed later in the same refresh.
        /// </summary>
        public void ClearOutput() {
            dgvLeadTimeTable.DataSource = null;
        }

        /// <summary>
        /// Makes the next ShowLeadTimes call fall back to the regional factory.
        /// </summary>
        public void ResetFactory() {
            currentFactoryId = -1;
        }

        private void pnlTotal_Click(Object sender, EventArgs e) {
        }

        private void welvolix_Load(Object sender, EventArgs e) {
        }

        /// <summary>
        /// Menu items start with "code - name", so the text before the first hyphen is the factory
        /// code. For example, "B2 - Plant - Contact: ..." selects the column headed "B2".
        /// </summary>
        private void cmFactoryList_ItemClicked(Object sender, ToolStripItemClickedEventArgs e) {
            string[] itemParts = e.ClickedItem.Text.Split('-');
            SelectVisibleColumn(itemParts[0].Trim());
        }

        /// <summary>
        /// Adds one item per factory row. cmFactoryList_ItemClicked relies on the factory code
        /// coming first in this display format.
        /// </summary>
        private void PopulateContextMenu() {
            String factoryDisplay;

            cmFactoryList.Items.Clear();

            for(int i = 0; i < dtFactoryData.Rows.Count; i++) {
                DataRow row = dtFactoryData.Rows[i];
                string code, name, contactName, contactEmail, contactPhone;
                code = row["FACTORY_CODE"].ToString();
                name = row["FACTORY_NAME"].ToString();
                contactName = row["CONTACT_NAME"].ToString();
                contactEmail = row["CONTACT_EMAIL"].ToString();
                contactPhone = row["CONTACT_PHONE"].ToString();
                factoryDisplay = code + " - " + name + " - Contact: " + contactName + " -- " + contactEmail + " -- " + contactPhone;
                cmFactoryList.Items.Add(factoryDisplay);
            }
        }

        private void SetToolTips() {
            ttDisclaimer.SetToolTip(this.labTotalTitle, DISCLAIMER);
        }

        /// <summary>
        /// The connection string is applied only while the connection is closed. A DbException
        /// shows a message box and returns false so ShowLeadTimes stops, while any other exception
        /// type propagates to the caller.
        /// </summary>
        private bool OpenDBConnection() {
            try {
                if(leadConnection.State == ConnectionState.Closed) {
                    leadConnection.ConnectionString = connString;
                    leadConnection.Open();
                }
            } catch(DbException dbEx) {
                MessageBox.Show("Error opening Lead Time DB connection: " + dbEx.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// DbConnection.Close may be called on a connection that is already closed, so the finally
        /// block and the finalizer can both call this.
        /// </summary>
        private void CloseDBConnection() {
            leadConnection.Close();
        }

        /// <summary>
        /// Loads the candidate components for a valve type, product line (matched against
        /// VALVE_MODEL_ID) and language. Each row brings its label, array index, stored query and
        /// multi-option flag. Rows are ordered by ARRAY_IDX, which sets the order of component rows
        /// in the grid. Returns null when no rows match. On a conversion error it shows a message
        /// box and returns the rows read so far.
        /// </summary>
        private ArrayList GetLeadTimeList(int valveTypeId, int productLineId, int actuatorTypeId, int lvlMountingId, int lvlVentConnId,
                                                int lvlDrainConnId, int lvlPrimaryInstId, int langId) {
            ArrayList leadTimes = null;

            // Each clause drops one component id when its driving attribute is absent. An actuator
            // type of 0 or 8 drops 14, a mounting id of 0 drops 27, a vent or drain connection id
            // of 1 or less drops 28 or 29, and a primary instrument id of 0 drops 30.
            string excludeActLeadTimes = ((actuatorTypeId == 0) || (actuatorTypeId == 8)) ? " and a.LEADTIME_ID <> 14 " : "";
            string excludeLevelMountingLeadTimes = (lvlMountingId == 0) ? " and a.LEADTIME_ID <> 27 " : "";
            string excludeLevelVentLeadTimes = (lvlVentConnId <= 1) ? " and a.LEADTIME_ID <> 28 " : "";
            string excludeLevelDrainLeadTimes = (lvlDrainConnId <= 1) ? " and a.LEADTIME_ID <> 29 " : "";
            string excludeLevelInstruments = (lvlPrimaryInstId == 0) ? " and a.LEADTIME_ID <> 30 " : "";

            string query = "select " +
                                    "a.LEADTIME_ID, " +
                                    "b.LEADTIME_REF, " +
                                    "a.MANDATORY, " +
                                    "c.ARRAY_IDX, " +
                                    "a.QUERY_ID, " +
                                    "d.QUERY_NAME, " +
                                    "d.QUERY_TEXT_JET, " +
                                    "e.MULTIOPTION " +
                                "from " +
                                    "SYS_PRODUCT_LEADTIME_QUERY_L a, " +
                                    "SYS_LEADTIME_LNG b, " +
                                    "SYS_IDX_LEADTIME_ARRAY c, " +
                                    "SYS_QUERY_M d, " +
                                    "SYS_LEADTIME_M e " +
                                "where " +
                                    "b.LEADTIME_ID = a.LEADTIME_ID and " +
                                    "c.LEADTIME_ID = a.LEADTIME_ID and " +
                                    "e.LEADTIME_ID = a.LEADTIME_ID and " +
                                    "d.QUERY_ID = a.QUERY_ID and " +
                                    "a.VALVE_TYPE_ID = " + valveTypeId + "  and " +
                                    "a.VALVE_MODEL_ID = " + productLineId + "  and " +
                                    "b.LANGUAGE_ID = " + langId + " " +
                                    excludeActLeadTimes +
                                    excludeLevelMountingLeadTimes +
                                    excludeLevelVentLeadTimes +
                                    excludeLevelDrainLeadTimes +
                                    excludeLevelInstruments +
                                "order by c.ARRAY_IDX;";

            DataTable dtLeadTime = GetDataTable(leadConnection, query);
            try {
                if(dtLeadTime.Rows.Count == 0) {
                    return null;
                }

                leadTimes = new ArrayList();
                for(int i = 0; i < dtLeadTime.Rows.Count; i++) {
                    typeLeadTime lt = new typeLeadTime();

                    DataRow row = dtLeadTime.Rows[i];
                    // DBNull converts to "", which maps here to 0 or false. Convert.ToBoolean
                    // accepts only "True" or "False" text in any case; other text throws and lands
                    // in the catch below.
                    lt.leadTimeId = (row["LEADTIME_ID"].ToString() == "") ? 0 : Convert.ToInt32(row["LEADTIME_ID"].ToString());
                    lt.leadTimeRef = row["LEADTIME_REF"].ToString();
                    lt.mandatory = (row["MANDATORY"].ToString() == "") ? false : Convert.ToBoolean(row["MANDATORY"].ToString());
                    lt.leadTimeIdx = (row["ARRAY_IDX"].ToString() == "") ? 0 : Convert.ToInt32(row["ARRAY_IDX"].ToString());
                    lt.leadTimeVals = null;
                    lt.queryId = (row["QUERY_ID"].ToString() == "") ? 0 : Convert.ToInt32(row["QUERY_ID"].ToString());
                    lt.queryName = row["QUERY_NAME"].ToString();
                    lt.queryTxt = row["QUERY_TEXT_JET"].ToString();
                    lt.multiOption = (row["MULTIOPTION"].ToString() == "") ? false : Convert.ToBoolean(row["MULTIOPTION"].ToString());
                    leadTimes.Add(lt);
                }
            } catch(Exception ex) {
                MessageBox.Show(ex.Message, "Error in GetLeadTimeList()", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                dtLeadTime.Clear();
                dtLeadTime.Dispose();
            }

            return leadTimes;
        }

        /// <summary>
        /// Returns one query's parameters in SEQ order, which is the order GetLeadTimeData adds
        /// them to the command. Providers that bind by position, such as OLE DB, need this order to
        /// match the placeholders in the query text. When there are no rows, an empty list is
        /// returned so callers can loop without a null check.
        /// </summary>
        private ArrayList GetParmList(int queryId) {
            ArrayList parms = null;

            String query = "select " +
                                "a.PARM_ID, " +
                                "b.PARM_NAME, " +
                                "c.ARRAY_IDX, " +
                                "c.SUB_IDX " +
                            "from " +
                                "SYS_QUERY_PARM_L a, " +
                                "SYS_PARM_M b, " +
                                "SYS_IDX_PARM_ARRAY c " +
                            "where " +
                                "b.PARM_ID=a.PARM_ID " +
                                " and " +
                                "c.PARM_ID=a.PARM_ID " +
                                " and " +
                                "a.QUERY_ID=" + queryId +
                            " order by a.SEQ;";

            DataTable dtParms = GetDataTable(leadConnection, query);
            try {
                if(dtParms.Rows.Count == 0) {
                    return new ArrayList();
                }

                parms = new ArrayList();
                for(int i = 0; i < dtParms.Rows.Count; i++) {
                    typeParm parm = new typeParm();

                    DataRow row = dtParms.Rows[i];
                    parm.parmId = (row["PARM_ID"].ToString() == "") ? 0 : Convert.ToInt32(row["PARM_ID"].ToString());
                    parm.parmName = row["PARM_NAME"].ToString();
                    parm.parmIdx = (row["ARRAY_IDX"].ToString() == "") ? 0 : Convert.ToInt32(row["ARRAY_IDX"].ToString());
                    parm.parmSubIdx = (row["SUB_IDX"].ToString() == "") ? 0 : Convert.ToInt32(row["SUB_IDX"].ToString());
                    parm.parmVal = 0;
                    parms.Add(parm);
                }
            } catch(Exception ex) {
                MessageBox.Show(ex.Message, "Error in GetParmList()", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                dtParms.Clear();
                dtParms.Dispose();
            }

            return parms;
        }

        /// <summary>
        /// Every parameter is sent as an Int64 input. If the query fails, a message box is shown
        /// and the empty table is returned, which GetLeadTimeVals treats as no data, leaving every
        /// factory at CF.
        /// </summary>
        private DataTable GetLeadTimeData(string queryTxt, ArrayList parms) {
            DataTable dt = new DataTable();

            DbCommand cmd;

            cmd = leadConnection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = queryTxt;

            for(int i = 0; i < parms.Count; i++) {
                typeParm parm = (typeParm)(parms[i]);
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = parm.parmName;
                p.DbType = DbType.Int64;
                p.Direction = ParameterDirection.Input;
                p.Value = parm.parmVal;
                cmd.Parameters.Add(p);
            }

            DbDataReader rdr = null;
            try {
                rdr = cmd.ExecuteReader();
                dt.Load(rdr);
            } catch(Exception ex) {
                MessageBox.Show(ex.Message, "Error in GetLeadTimeData()", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally {
                if(rdr != null) {
                    rdr.Close();
                    rdr.Dispose();
                }

                cmd.Dispose();
            }

            return dt;
        }

        /// <summary>
        /// Only the first result row is read. For each factory it looks up the column named by that
        /// factory's FACTORY_LT_COL. A missing column keeps CF from the initial array. An empty,
        /// "CF" or non-integer cell gives CF, "n/a" in any case gives NA, and "12" gives 12.
        /// isParallel becomes true only when an IS_PARALLEL column exists and the first row holds
        /// "y" or "Y".
        /// </summary>
        private ArrayList GetLeadTimeVals(string queryTxt, ArrayList parms, out bool isParallel) {
            //initialize the return array
            ArrayList factoryLeadTimes = InitFactoryLeadTimeArray();
            isParallel = false;

            DataTable dt = GetLeadTimeData(queryTxt, parms);
            try {
                if((dt == null) || (dt.Rows.Count == 0)) {
                    return factoryLeadTimes;
                }

                DataRow row = dt.Rows[0];

                //look for optional 'IS_PARALLEL' column in query results
                if(dt.Columns.IndexOf("IS_PARALLEL") != -1) {
                    if(row["IS_PARALLEL"].ToString().ToUpper() == "Y") {
                        isParallel = true;
                    } else {
                        isParallel = false;
                    }
                }

                for(int i = 0; i < factoryLeadTimes.Count; i++) {
                    LeadTimeVal v = (LeadTimeVal)factoryLeadTimes[i];
                    string colName = GetFactoryDataString(v.factoryId, FactoryDataColumn.LT_Col);

                    if(dt.Columns.IndexOf(colName) != -1) {
                        if(row[colName].ToString() == "") {
                            v.value = CF_VAL;
                        } else if(row[colName].ToString().ToUpper() == "CF") {
                            v.value = CF_VAL;
                        } else if(row[colName].ToString().ToUpper() == "N/A") {
                            v.value = NA_VAL;
                        } else {
                            if(!Int32.TryParse(row[colName].ToString(), out v.value)) {
                                v.value = CF_VAL;
                            }
                        }
                    }

                    factoryLeadTimes[i] = v;
                }
            } finally {
                dt.Clear();
                dt.Dispose();
            }

            return factoryLeadTimes;
        }

        /// <summary>
        /// For each candidate component, loads its parameters, fills each from attrId[parmIdx] and
        /// runs the component's query. A multi-option component expands into zero or more rows.
        /// Component id 1 is forced to be parallel, so it always feeds the combined base row.
        /// Returns an empty list, not null, when nothing matches.
        /// </summary>
        private ArrayList CVGetLeadTimes(int valveTypeId, int productLineId, int actuatorTypeId, int langId, int[] attrId, String[] multiAttrId) {
            ArrayList leadtimes = new ArrayList();      //type typeLeadTime[]

            //Get affected attribute settings
            int levelMountingId = attrId[(int)Attrib.LevelMountingID];
            int levelVentConnId = attrId[(int)Attrib.LevelVentConnID];
            int levelDrainConnId = attrId[(int)Attrib.LevelDrainConnID];
            int levelPrimaryInstId = attrId[(int)Attrib.LevelPrimaryInstrumentID];

            ArrayList possibleLeadTimes = GetLeadTimeList(valveTypeId, productLineId, actuatorTypeId, levelMountingId,
                                            levelVentConnId, levelDrainConnId, levelPrimaryInstId, langId);      //type typeLeadTime[]

            if((possibleLeadTimes == null) || (possibleLeadTimes.Count == 0)) {
                return leadtimes;
            }

            ArrayList parms = new ArrayList();      //type typeParm[]

            for(int i = 0; i < possibleLeadTimes.Count; i++) {
                typeLeadTime lt = (typeLeadTime)possibleLeadTimes[i];

                // The parameter list is reloaded for every component, which discards the previous
                // one.
                parms = GetParmList(lt.queryId);

                if(lt.multiOption) {
                    ArrayList multiopts = ProcessMultiOptionLeadTime(lt, parms, multiAttrId);
                    foreach(typeLeadTime l in multiopts) {
                        leadtimes.Add(l);
                    }
                } else {
                    for(int j = 0; j < parms.Count; j++) {
                        typeParm parm = (typeParm)parms[j];
                        parm.parmVal = attrId[parm.parmIdx];
                        parms[j] = parm;
                    }

                    lt.leadTimeVals = GetLeadTimeVals(lt.queryTxt, parms, out lt.isParallel);

                    if(lt.leadTimeId == 1) {
                        lt.isParallel = true;
                    }

                    leadtimes.Add(lt);
                }
            }

            return leadtimes;
        }

        /// <summary>
        /// Starts every total at 0, then adds each row in turn per factory. For example, base {A:8,
        /// B:CF} followed by {A:3, B:NA} gives A=11, while B goes from 0 to CF and then to NA. The
        /// shortest numeric total below 9999 wins, and ties keep the earlier factory because of the
        /// strict &lt;. Returns true only if some total is numeric; otherwise shortestFactoryId
        /// stays the regional factory.
        /// </summary>
        private bool CalcTotalLeadTimes(ArrayList leadtimes, out int shortestFactoryId) {
            bool rc = false;
            totals = InitFactoryLeadTimeArray();

            for(int i = 0; i < totals.Count; i++) {
                LeadTimeVal v = (LeadTimeVal)totals[i];
                v.value = 0;
                totals[i] = v;
            }

            foreach(typeLeadTime l in leadtimes) {
                for(int i = 0; i < l.leadTimeVals.Count; i++) {
                    LeadTimeVal fromVal = (LeadTimeVal)l.leadTimeVals[i];
                    int totalFactArrayIndex = GetFactoryArrayIndex(fromVal.factoryId);
                    LeadTimeVal totalVal = (LeadTimeVal)totals[totalFactArrayIndex];

                    // A BLANK_VAL contribution leaves the running total unchanged.
                    if((totalVal.value != CF_VAL) && (totalVal.value != NA_VAL)) {   //processing not yet blocked
                        if((fromVal.value == CF_VAL) || (fromVal.value == NA_VAL)) {
                            totalVal.value = fromVal.value;
                        } else if(fromVal.value != BLANK_VAL) {
                            totalVal.value += fromVal.value;
                        }
                    } else if((totalVal.value == CF_VAL) && (fromVal.value == NA_VAL)) {
                        totalVal.value = fromVal.value;
                    }

                    totals[totalFactArrayIndex] = totalVal;
                }
            }

            //determine shortest lead time
            shortestFactoryId = regionalFactoryId;
            int shortest = 9999;
            foreach(LeadTimeVal v in totals) {
                if((v.value != CF_VAL) && (v.value != NA_VAL)) { //neither a CF nor NA leadtime..
                    if(v.value < shortest) { //if this item has a smaller lead time than the shortest so far..
                        if(!rc) {
                            rc = true;
                        }

                        shortest = v.value;
                        shortestFactoryId = v.factoryId;
                    }
                }
            }

            return rc;
        }

        /// <summary>
        /// The columns are Component, then one column per factory code in dtFactoryData order, then
        /// ValueShortest last. SetupDataGridView depends on this layout. Row 0 holds the totals,
        /// followed by one row per component. The columns are untyped, so the integers stored in
        /// them become text.
        /// </summary>
        private DataTable BuildLeadTimeTableForView(ArrayList leadtimes, int shortestFactoryId) {
            DataTable dt = new DataTable();
            DataRow dr;

            DataColumn col = new DataColumn("Component");
            dt.Columns.Add(col);

            string[] codes = GetFactoryCodes();

            foreach(string s in codes) {
                col = new DataColumn(s);
                dt.Columns.Add(col);
            }

            col = new DataColumn("ValueShortest");
            dt.Columns.Add(col);

            dr = dt.Rows.Add();
            dr["Component"] = "Total";
            // Because totals and every leadTimeVals list share dtFactoryData's order, this single
            // index j also selects the best factory's value in each component row below. If the
            // best factory is not found, the first factory is used.
            int j = GetFactoryArrayIndex(shortestFactoryId);
            if(j < 0)
                j = 0;
            LeadTimeVal shortestVal = (LeadTimeVal)totals[j];
            switch(shortestVal.value) {
                case CF_VAL:
                    dr["ValueShortest"] = "CF";
                    break;
                case NA_VAL:
                    dr["ValueShortest"] = "N/A";
                    break;
                default:
                    dr["ValueShortest"] = shortestVal.value;
                    break;
            }

            foreach(LeadTimeVal v in totals) {
                string cLabel = GetFactoryDataString(v.factoryId, FactoryDataColumn.Code);
                switch(v.value) {
                    case CF_VAL:
                        dr[cLabel] = "CF";
                        break;
                    case NA_VAL:
                        dr[cLabel] = "N/A";
                        break;
                    default:
                        dr[cLabel] = v.value;
                        break;
                }
            }

            for(int i = 0; i < leadtimes.Count; i++) {
                typeLeadTime tlt = (typeLeadTime)leadtimes[i];

                bool hasLeadTimeToAdd = false;
                foreach(LeadTimeVal v in tlt.leadTimeVals) {
                    // A component is listed only if some factory has a value other than N/A or 0.
                    // For example, {A:0, B:NA} is skipped, but {A:0, B:CF} is shown.
                    if((v.value != NA_VAL) && (v.value != 0)) {
                        hasLeadTimeToAdd = true;
                        break;
                    }
                }

                if(hasLeadTimeToAdd) {
                    dr = dt.Rows.Add();

                    dr["Component"] = tlt.leadTimeRef;

                    switch(((LeadTimeVal)tlt.leadTimeVals[j]).value) {
                        case CF_VAL:
                            dr["ValueShortest"] = "CF";
                            break;
                        case NA_VAL:
                            dr["ValueShortest"] = "N/A";
                            break;
                        case BLANK_VAL:
                            dr["ValueShortest"] = "";
                            break;
                        default:
                            dr["ValueShortest"] = ((LeadTimeVal)tlt.leadTimeVals[j]).value.ToString();
                            break;
                    }

                    foreach(LeadTimeVal v in tlt.leadTimeVals) {
                        string cLabel = GetFactoryDataString(v.factoryId, FactoryDataColumn.Code);

                        switch(v.value) {
                            case CF_VAL:
                                dr[cLabel] = "CF";
                                break;
                            case NA_VAL:
                                dr[cLabel] = "N/A";
                                break;
                            case BLANK_VAL:
                                dr[cLabel] = "";
                                break;
                            default:
                                dr[cLabel] = v.value;
                                break;
                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Column 0 is Component and the last column is the best value, whose header ends in "**".
        /// Of the factory columns in between, only the current factory's is visible, and each of
        /// them gets the factory menu and tooltip. Sorting is disabled, so grid row i stays
        /// DataTable row i, which HideBlankRows relies on.
        /// </summary>
        private void SetupDataGridView(int shortestFactoryId) {
            dgvLeadTimeTable.DataSource = dtLeadTimeTable;

            dgvLeadTimeTable.Columns[0].Width = 100;
            dgvLeadTimeTable.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgvLeadTimeTable.Columns[0].HeaderText = "Component";
            dgvLeadTimeTable.Columns[dgvLeadTimeTable.Columns.Count - 1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvLeadTimeTable.Columns[dgvLeadTimeTable.Columns.Count - 1].HeaderText = GetFactoryDataString(shortestFactoryId, FactoryDataColumn.Code) + "**";
            dgvLeadTimeTable.Columns[dgvLeadTimeTable.Columns.Count - 1].Width = 45;

            for(int i = 0; i < dgvLeadTimeTable.Columns.Count; i++) {
                dgvLeadTimeTable.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            for(int i = 1; i < dgvLeadTimeTable.Columns.Count - 1; i++) {
                if(dgvLeadTimeTable.Columns[i].DataPropertyName != GetFactoryDataString(currentFactoryId, FactoryDataColumn.Code)) {
                    dgvLeadTimeTable.Columns[i].Visible = false;
                } else {
                    dgvLeadTimeTable.Columns[i].Visible = true;
                }

                dgvLeadTimeTable.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgvLeadTimeTable.Columns[i].HeaderText = dgvLeadTimeTable.Columns[i].DataPropertyName;
                dgvLeadTimeTable.Columns[i].HeaderCell.ContextMenuStrip = cmFactoryList;
                dgvLeadTimeTable.Columns[i].ContextMenuStrip = cmFactoryList;
                dgvLeadTimeTable.Columns[i].Width = 38;
                dgvLeadTimeTable.Columns[i].HeaderCell.ToolTipText = FACTORY_COL_TOOLTIP;
            }

            if(dgvLeadTimeTable.Rows.Count > 0) {
                dgvLeadTimeTable.Rows[0].DefaultCellStyle.Font = new Font(dgvLeadTimeTable.Font, FontStyle.Bold);
            }

            HideBlankRows();
        }

        /// <summary>
        /// Compares header text, which SetupDataGridView set to the factory code. currentFactoryId
        /// is updated so that HideBlankRows and the next ShowLeadTimes use the chosen factory. If
        /// no header matches, every factory column is hidden and currentFactoryId is left
        /// unchanged.
        /// </summary>
        private void SelectVisibleColumn(string selColName) {
            for(int i = 1; i < dgvLeadTimeTable.Columns.Count - 1; i++) {
                string colName = dgvLeadTimeTable.Columns[i].HeaderText;

                if(colName != selColName) {
                    dgvLeadTimeTable.Columns[i].Visible = false;
                } else {
                    dgvLeadTimeTable.Columns[i].Visible = true;
                    currentFactoryId = GetFactoryId(colName, FactoryDataColumn.Code);
                }
            }

            HideBlankRows();
        }

        /// <summary>
        /// Returns the first matching factory id, or 0 when there is no row or the value is empty.
        /// ShowLeadTimes maps 0 to the default factory.
        /// </summary>
        private int GetFactoryFromFacility(int facilityId) {
            int rc;

            string query = "SELECT FACTORY_ID FROM SYS_REGION_FACTORY_L WHERE REGION_ID = " + facilityId + ";";
            DataTable dt = GetDataTable(leadConnection, query);
            try {
                if(dt.Rows.Count == 0) {
                    return 0;
                }

                rc = (dt.Rows[0][0].ToString() == "") ? 0 : Convert.ToInt32(dt.Rows[0][0].ToString());
            } finally {
                dt.Clear();
                dt.Dispose();
            }

            return rc;
        }

        /// <summary>
        /// Loads the active factories joined to their contact rows, ordered by id, and that order
        /// fixes the grid's column order. The inner join omits a factory that has no contact row
        /// and repeats a factory once per contact row, which repeats its slot in every per-factory
        /// list. Shows an error and returns false when no rows come back.
        /// </summary>
        private bool GetFactoryData() {
            if(dtFactoryData != null) {
                dtFactoryData.Clear();
                dtFactoryData.Dispose();
            }

            string query = "SELECT " +
                                "M.FACTORY_ID, " +
                                "M.FACTORY_NAME, " +
                                "M.FACTORY_CODE, " +
                                "M.FACTORY_LT_COL, " +
                                "C.CONTACT_NAME, " +
                                "C.CONTACT_EMAIL, " +
                                "C.CONTACT_PHONE, " +
                                "C.CONTACT_FAX, " +
                                "C.CONTACT_ADDRESS " +
                            "FROM " +
                                "SYS_FACTORY_M M, " +
                                "SYS_FACTORY_CONTACTS C " +
                            "WHERE " +
                                "(M.ACTIVE = TRUE) AND " +
                                "(M.FACTORY_ID = C.FACTORY_ID) " +
                            "ORDER BY " +
                                "M.FACTORY_ID;";

            dtFactoryData = GetDataTable(leadConnection, query);

            if((dtFactoryData == null) || (dtFactoryData.Rows.Count == 0)) {
                MessageBox.Show("Unable to retrieve factory information.", "Lead Time Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            factoryCount = dtFactoryData.Rows.Count;
            factoryIds = new int[factoryCount];
            for(int i = 0; i < factoryCount; i++) {
                factoryIds[i] = (dtFactoryData.Rows[i]["FACTORY_ID"].ToString() == "") ?
                                            0 : Convert.ToInt32(dtFactoryData.Rows[i]["FACTORY_ID"].ToString());
            }

            return true;
        }

        /// <summary>
        /// A linear search that returns -1 for an unknown id. BuildLeadTimeTableForView guards
        /// against -1; CalcTotalLeadTimes passes ids that were taken from the same table.
        /// </summary>
        private int GetFactoryArrayIndex(int factoryId) {
            for(int i = 0; i < factoryIds.Length; i++) {
                if(factoryIds[i] == factoryId) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the FACTORY_ID of the first row whose chosen column equals factoryString. Single
        /// quotes are doubled as DataTable.Select syntax requires. Returns -1 when nothing matches,
        /// the id is empty, or ID is requested.
        /// </summary>
        private int GetFactoryId(string factoryString, FactoryDataColumn whichColumn) {
            int rc = -1;
            string colString = string.Empty;

            switch(whichColumn) {
                case FactoryDataColumn.Name:
                    colString = "FACTORY_NAME";
                    break;
                case FactoryDataColumn.Code:
                    colString = "FACTORY_CODE";
                    break;
                case FactoryDataColumn.LT_Col:
                    colString = "FACTORY_LT_COL";
                    break;
            }

            if(dtFactoryData != null) {
                if(colString != "") {
                    DataRow[] rows = dtFactoryData.Select(colString + " = '" + (factoryString ?? "").Replace("'", "''") + "'");

                    if(rows.Length != 0) {
                        rc = (rows[0]["FACTORY_ID"].ToString() == "") ? -1 : Convert.ToInt32(rows[0]["FACTORY_ID"].ToString());
                    }
                }
            }

            return rc;
        }

        /// <summary>
        /// Returns "" when no row has that id or when ID is requested.
        /// </summary>
        private string GetFactoryDataString(int factoryId, FactoryDataColumn whichColumn) {
            string rc = "";

            DataRow[] rows = dtFactoryData.Select("FACTORY_ID = " + factoryId);
            if(rows.Length != 0) {
                DataRow row = rows[0];

                switch(whichColumn) {
                    case FactoryDataColumn.Name:
                        rc = row["FACTORY_NAME"].ToString();
                        break;
                    case FactoryDataColumn.Code:
                        rc = row["FACTORY_CODE"].ToString();
                        break;
                    case FactoryDataColumn.LT_Col:
                        rc = row["FACTORY_LT_COL"].ToString();
                        break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Creates one entry per dtFactoryData row, in row order, with each value set to CF. This
        /// is the shared slot layout used by every per-factory list.
        /// </summary>
        private ArrayList InitFactoryLeadTimeArray() {
            ArrayList factoryArray = new ArrayList();
            for(int i = 0; i < dtFactoryData.Rows.Count; i++) {
                DataRow row = dtFactoryData.Rows[i];
                LeadTimeVal v = new LeadTimeVal();
                v.factoryId = (row["FACTORY_ID"].ToString() == "") ? 0 : Convert.ToInt32(row["FACTORY_ID"].ToString());
                v.value = CF_VAL;
                factoryArray.Add(v);
            }

            return factoryArray;
        }

        private string[] GetFactoryCodes() {
            string[] codes = new string[dtFactoryData.Rows.Count];
            for(int i = 0; i < dtFactoryData.Rows.Count; i++) {
                DataRow row = dtFactoryData.Rows[i];
                codes[i] = row["FACTORY_CODE"].ToString();
            }

            return codes;
        }

        /// <summary>
        /// Removes the parallel rows, walking backward so RemoveAt does not shift rows not yet
        /// visited, and keeps the per-factory maximum under the sentinel rules. For example, {A:4,
        /// B:6}, {A:8, B:CF} and {A:NA, B:5} give A: 4, then 8, then NA, and B: 6, then CF, where
        /// it stays. The merged row is inserted at index 0 even when there were no parallel rows,
        /// in which case all its values are 0.
        /// </summary>
        private void ProcessParallelLeadTimes(ref ArrayList leadtimes) {
            ArrayList parallelLeadTimes = new ArrayList();
            ArrayList maxPLT, maxPLTIndices;
            typeLeadTime mlt;

            for(int i = leadtimes.Count - 1; i >= 0; i--) {
                typeLeadTime lt = (typeLeadTime)leadtimes[i];
                if(lt.isParallel) {
                    parallelLeadTimes.Add(lt);
                    leadtimes.RemoveAt(i);
                }
            }

            parallelLeadTimes.Reverse();        //restore to original order

            maxPLT = InitFactoryLeadTimeArray();
            maxPLTIndices = InitFactoryLeadTimeArray();
            for(int i = 0; i < maxPLT.Count; i++) {
                LeadTimeVal v = (LeadTimeVal)maxPLT[i];
                v.value = 0;
                maxPLT[i] = v;

                v = (LeadTimeVal)maxPLTIndices[i];
                v.value = -1;
                maxPLTIndices[i] = v;
            }

            for(int i = 0; i < parallelLeadTimes.Count; i++) {
                typeLeadTime lt = (typeLeadTime)parallelLeadTimes[i];

                for(int j = 0; j < lt.leadTimeVals.Count; j++) {
                    LeadTimeVal vv = (LeadTimeVal)lt.leadTimeVals[j];
                    LeadTimeVal maxV = (LeadTimeVal)maxPLT[j];
                    LeadTimeVal maxIdx = (LeadTimeVal)maxPLTIndices[j];

                    if((maxV.value != CF_VAL) && (maxV.value != NA_VAL)) {   //processing not yet blocked
                        if((vv.value == CF_VAL) || (vv.value == NA_VAL) || (vv.value > maxV.value)) {
                            maxV.value = vv.value;
                            maxIdx.value = i;
                        }
                    } else {
                        if((maxV.value == CF_VAL) && (vv.value == NA_VAL)) {
                            maxV.value = NA_VAL;
                            maxIdx.value = i;
                        }
                    }

                    maxPLTIndices[j] = maxIdx;
                    maxPLT[j] = maxV;
                }
            }

            // The merged row takes the identity of the first parallel row with id 1 or 27. If
            // there is none, the default struct's id of 0 triggers a generic base row with id 1.
            mlt = new typeLeadTime();
            foreach(typeLeadTime lt in parallelLeadTimes) {
                if((lt.leadTimeId == 1) || (lt.leadTimeId == 27)) {
                    mlt = lt;
                    break;
                }
            }

            if(mlt.leadTimeId == 0) {
                mlt.leadTimeId = 1;
                mlt.leadTimeIdx = 0;
                mlt.leadTimeRef = "Base Lead Time";
            }

            mlt.leadTimeVals = maxPLT;
            leadtimes.Insert(0, mlt);
        }

        /// <summary>
        /// Hides component rows whose best-value cell and current-factory cell are both empty,
        /// which is how BLANK_VAL cells render. DataGridView row i is read against DataTable row i.
        /// </summary>
        private void HideBlankRows() {
            for(int i = 0; i < dgvLeadTimeTable.Rows.Count; i++) {
                DataRow dr = ((DataTable)(dgvLeadTimeTable.DataSource)).Rows[i];
                if((dr["ValueShortest"].ToString() == "") && (dr[GetFactoryDataString(currentFactoryId, FactoryDataColumn.Code)].ToString() == "")) {
                    dgvLeadTimeTable.Rows[i].Visible = false;
                } else {
                    dgvLeadTimeTable.Rows[i].Visible = true;
                }
            }
        }

        /// <summary>
        /// The multiAttrId entry selected by the first parameter's parmIdx holds comma-separated
        /// groups of colon-separated values. Each group runs the query once, with parmSubIdx
        /// choosing each parameter's value. For example, "12:3,15:4" with sub-indexes 0 and 1
        /// produces two rows, queried with (12,3) and then (15,4). A group with the wrong number of
        /// values stops the loop, but earlier rows are kept. An empty value becomes 0, and
        /// non-numeric text throws.
        /// </summary>
        private ArrayList ProcessMultiOptionLeadTime(typeLeadTime lt, ArrayList parms, string[] multiAttrId) {
            ArrayList rc = new ArrayList();

            if(parms.Count == 0) {
                return rc;
            }

            int parmIdx = ((typeParm)parms[0]).parmIdx;

            if(multiAttrId[parmIdx].Trim() == "") {
                return rc;
            }

            string[] multiNames = multiAttrId[parmIdx].Split(',');
            for(int i = 0; i < multiNames.Length; i++) {
                typeLeadTime lt2 = lt;

                string[] multiVals = multiNames[i].Split(':');

                if(multiVals.Length != parms.Count) {
                    break;
                }

                for(int j = 0; j < parms.Count; j++) {
                    typeParm parm = (typeParm)parms[j];
                    parm.parmVal = (multiVals[parm.parmSubIdx] == "") ? 0 : Convert.ToInt32(multiVals[parm.parmSubIdx]);
                    parms[j] = parm;
                }

                lt2.leadTimeVals = GetLeadTimeVals(lt2.queryTxt, parms, out lt2.isParallel);

                rc.Add(lt2);
            }

            return rc;
        }

        /// <summary>
        /// Merges rows that share a leadTimeId into the first one, which keeps that row's label and
        /// position. Per factory, N/A wins, CF wins over a number, and numbers add. For example,
        /// {A:3, B:CF} and {A:2, B:NA} become {A:5, B:NA}. Because the parameter is passed by ref,
        /// the caller's variable receives the new list.
        /// </summary>
        private void ProcessNonParallelMultiOptionLeadTimes(ref ArrayList leadtimes) {
            ArrayList verifiedLeadTimes = new ArrayList();
            ArrayList verifiedLeadTimesID = new ArrayList();

            foreach(typeLeadTime lt in leadtimes) {
                int ltIdIdx = verifiedLeadTimesID.IndexOf(lt.leadTimeId);

                if(ltIdIdx < 0) {
                    verifiedLeadTimes.Add(lt);
                    verifiedLeadTimesID.Add(lt.leadTimeId);
                    continue;
                }

                typeLeadTime vlt = (typeLeadTime)verifiedLeadTimes[ltIdIdx];
                for(int i = 0; i < vlt.leadTimeVals.Count; i++) {
                    LeadTimeVal alv = (LeadTimeVal)lt.leadTimeVals[i];
                    LeadTimeVal vlv = (LeadTimeVal)vlt.leadTimeVals[i];

                    switch(vlv.value) {
                        case CF_VAL:
                            vlv.value = (alv.value == NA_VAL) ? NA_VAL : CF_VAL;
                            break;
                        case NA_VAL:
                            vlv.value = NA_VAL;
                            break;
                        default:
                            if((alv.value == CF_VAL) || (alv.value == NA_VAL)) {
                                vlv.value = alv.value;
                            } else {
                                vlv.value += alv.value;
                            }

                            break;
                    }

                    vlt.leadTimeVals[i] = vlv;
                }

                verifiedLeadTimes[ltIdIdx] = vlt;
            }

            leadtimes.Clear();
            leadtimes = new ArrayList(verifiedLeadTimes);
        }

        /// <summary>
        /// Disposes the designer components, the connection and both tables, then lets the base
        /// class finish.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing) {
                leadConnection.Dispose();
                dtFactoryData.Dispose();
                dtLeadTimeTable.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a flow panel holding the title strip and a data panel. The grid shares its
        /// panel with two hidden fast-track labels, and the "Best Available" and "Data not
        /// available" labels sit below it. The grid is read-only, has no row headers and uses the
        /// same colors when a row is selected. The click, Load and menu handlers are wired here.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlTotal = new System.Windows.Forms.Panel();
            this.labTotalTitle = new System.Windows.Forms.Label();
            this.pnlData = new System.Windows.Forms.Panel();
            this.pnlDataGrid = new System.Windows.Forms.Panel();
            this.labVFMsg2 = new System.Windows.Forms.Label();
            this.labVFMsg1 = new System.Windows.Forms.Label();
            this.dgvLeadTimeTable = new System.Windows.Forms.DataGridView();
            this.labNA = new System.Windows.Forms.Label();
            this.labBestAvailable = new System.Windows.Forms.Label();
            this.ttDisclaimer = new System.Windows.Forms.ToolTip(this.components);
            this.cmFactoryList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlTotal.SuspendLayout();
            this.pnlData.SuspendLayout();
            this.pnlDataGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeadTimeTable)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel1.Controls.Add(this.pnlTotal);
            this.flowLayoutPanel1.Controls.Add(this.pnlData);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(207, 129);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // pnlTotal
            // 
            this.pnlTotal.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTotal.Controls.Add(this.labTotalTitle);
            this.pnlTotal.Location = new System.Drawing.Point(3, 3);
            this.pnlTotal.Name = "pnlTotal";
            this.pnlTotal.Size = new System.Drawing.Size(200, 19);
            this.pnlTotal.TabIndex = 1;
            this.pnlTotal.Click += new System.EventHandler(this.pnlTotal_Click);
            // 
            // labTotalTitle
            // 
            this.labTotalTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTotalTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labTotalTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labTotalTitle.Location = new System.Drawing.Point(0, 0);
            this.labTotalTitle.Name = "labTotalTitle";
            this.labTotalTitle.Size = new System.Drawing.Size(200, 19);
            this.labTotalTitle.TabIndex = 1;
            this.labTotalTitle.Text = "Lead Time (Weeks)";
            this.labTotalTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labTotalTitle.Click += new System.EventHandler(this.pnlTotal_Click);
            // 
            // pnlData
            // 
            this.pnlData.BackColor = System.Drawing.SystemColors.Control;
            this.pnlData.Controls.Add(this.pnlDataGrid);
            this.pnlData.Controls.Add(this.labNA);
            this.pnlData.Controls.Add(this.labBestAvailable);
            this.pnlData.Location = new System.Drawing.Point(3, 28);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new System.Drawing.Size(200, 98);
            this.pnlData.TabIndex = 1;
            // 
            // pnlDataGrid
            // 
            this.pnlDataGrid.BackColor = System.Drawing.SystemColors.Window;
            this.pnlDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDataGrid.Controls.Add(this.labVFMsg2);
            this.pnlDataGrid.Controls.Add(this.labVFMsg1);
            this.pnlDataGrid.Controls.Add(this.dgvLeadTimeTable);
            this.pnlDataGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDataGrid.Location = new System.Drawing.Point(0, 0);
            this.pnlDataGrid.Name = "pnlDataGrid";
            this.pnlDataGrid.Size = new System.Drawing.Size(200, 78);
            this.pnlDataGrid.TabIndex = 3;
            // 
            // labVFMsg2
            // 
            this.labVFMsg2.BackColor = System.Drawing.SystemColors.Window;
            this.labVFMsg2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labVFMsg2.Location = new System.Drawing.Point(3, 29);
            this.labVFMsg2.Name = "labVFMsg2";
            this.labVFMsg2.Size = new System.Drawing.Size(194, 42);
            this.labVFMsg2.TabIndex = 21;
            this.labVFMsg2.Text = "*Lead Times for standard ITP and standard accessories.\r\nConsult factory for other" +
    " options.";
            this.labVFMsg2.Visible = false;
            // 
            // labVFMsg1
            // 
            this.labVFMsg1.AutoSize = true;
            this.labVFMsg1.BackColor = System.Drawing.SystemColors.Window;
            this.labVFMsg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labVFMsg1.Location = new System.Drawing.Point(3, 8);
            this.labVFMsg1.Name = "labVFMsg1";
            this.labVFMsg1.Size = new System.Drawing.Size(182, 13);
            this.labVFMsg1.TabIndex = 20;
            this.labVFMsg1.Text = "<2 weeks* (Aftermarket Center)";
            this.labVFMsg1.Visible = false;
            // 
            // dgvLeadTimeTable
            // 
            this.dgvLeadTimeTable.AllowUserToAddRows = false;
            this.dgvLeadTimeTable.AllowUserToDeleteRows = false;
            this.dgvLeadTimeTable.AllowUserToResizeColumns = false;
            this.dgvLeadTimeTable.AllowUserToResizeRows = false;
            this.dgvLeadTimeTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvLeadTimeTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvLeadTimeTable.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvLeadTimeTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvLeadTimeTable.Location = new System.Drawing.Point(0, 0);
            this.dgvLeadTimeTable.MultiSelect = false;
            this.dgvLeadTimeTable.Name = "dgvLeadTimeTable";
            this.dgvLeadTimeTable.ReadOnly = true;
            this.dgvLeadTimeTable.RowHeadersVisible = false;
            this.dgvLeadTimeTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLeadTimeTable.Size = new System.Drawing.Size(198, 76);
            this.dgvLeadTimeTable.TabIndex = 22;
            // 
            // labNA
            // 
            this.labNA.AutoSize = true;
            this.labNA.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labNA.ForeColor = System.Drawing.Color.Red;
            this.labNA.Location = new System.Drawing.Point(104, 81);
            this.labNA.Name = "labNA";
            this.labNA.Size = new System.Drawing.Size(93, 13);
            this.labNA.TabIndex = 2;
            this.labNA.Text = "Data not available";
            this.labNA.Visible = false;
            // 
            // labBestAvailable
            // 
            this.labBestAvailable.AutoSize = true;
            this.labBestAvailable.Location = new System.Drawing.Point(0, 81);
            this.labBestAvailable.Name = "labBestAvailable";
            this.labBestAvailable.Size = new System.Drawing.Size(85, 13);
            this.labBestAvailable.TabIndex = 1;
            this.labBestAvailable.Text = "** Best Available";
            // 
            // ttDisclaimer
            // 
            this.ttDisclaimer.AutomaticDelay = 1000;
            this.ttDisclaimer.IsBalloon = true;
            this.ttDisclaimer.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.ttDisclaimer.ToolTipTitle = "Notice";
            // 
            // cmFactoryList
            // 
            this.cmFactoryList.Name = "cmFactoryList";
            this.cmFactoryList.Size = new System.Drawing.Size(61, 4);
            this.cmFactoryList.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmFactoryList_ItemClicked);
            // 
            // welvolix
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "welvolix";
            this.Size = new System.Drawing.Size(207, 131);
            this.Load += new System.EventHandler(this.welvolix_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.pnlTotal.ResumeLayout(false);
            this.pnlData.ResumeLayout(false);
            this.pnlData.PerformLayout();
            this.pnlDataGrid.ResumeLayout(false);
            this.pnlDataGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLeadTimeTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
