/*
 * Shows the lead-time control on a form for one configuration given on the command line, then
 * prints the regional and best lead times and factories to the console. The first six arguments
 * are positional: the database, then five integers. Each later argument is "--valvfast" or
 * Name=value. Parsing fills two arrays indexed by the control's Attrib and MultiAttrib enums. The
 * data source is set before the form runs, and ShowLeadTimes runs in the form's Load handler, so
 * the results can be read only after that call.
 */
using System;
using System.Windows.Forms;
using WelvoLix;

namespace WelvoLixExample {
    /// <summary>
    /// The host's part: a form holding the control, fed one configuration from the command line.
    /// Usage: example DATABASE VALVE_TYPE PRODUCT_LINE ACTUATOR_TYPE LANGUAGE FACILITY
    ///        [Attrib=value ...] [MultiAttrib=options ...] [--valvfast]
    /// </summary>
    static class Program {
        [STAThread]
        static void Main(string[] args) {
            // Each array has one slot per enum member, and an enum value cast to int picks its
            // slot; any attribute not given on the command line stays 0.
            int[] attrId = new int[Enum.GetNames(typeof(welvolix.Attrib)).Length];
            string[] multiAttrId = new string[Enum.GetNames(typeof(welvolix.MultiAttrib)).Length];
            // String arrays start as null, so attributes that are not given are set to "" instead.
            for(int i = 0; i < multiAttrId.Length; i++) {
                multiAttrId[i] = "";
            }

            bool isValvFast = false;
            // Starts at 6 because args[0] to args[5] are read positionally below.
            for(int i = 6; i < args.Length; i++) {
                if(args[i] == "--valvfast") {
                    isValvFast = true;
                    continue;
                }

                // A count of 2 splits only at the first '=', so "A=b=c" keeps "b=c" as the value.
                string[] nameValue = args[i].Split(new char[] { '=' }, 2);
                welvolix.Attrib attrib;
                if(Enum.TryParse(nameValue[0], out attrib)) {
                    attrId[(int)attrib] = Convert.ToInt32(nameValue[1]);
                } else {
                    // Any name that is not an Attrib is taken as a MultiAttrib; Enum.Parse throws
                    // for a name that is neither.
                    multiAttrId[(int)Enum.Parse(typeof(welvolix.MultiAttrib), nameValue[0])] = nameValue[1];
                }
            }

            Form form = new Form();
            form.Text = "Lead times";
            welvolix leadTimes = new welvolix();
            form.Controls.Add(leadTimes);
            leadTimes.SetDataSource(args[0]);
            // Load is raised when Application.Run first shows the form, so the lead times are
            // computed only after SetDataSource has run.
            form.Load += delegate {
                leadTimes.ShowLeadTimes(Convert.ToInt32(args[1]), Convert.ToInt32(args[2]), Convert.ToInt32(args[3]),
                                        Convert.ToInt32(args[4]), Convert.ToInt32(args[5]), attrId, multiAttrId, isValvFast);
                Console.WriteLine("Regional: " + leadTimes.sRegLeadTime + " " + leadTimes.sRegFactory);
                Console.WriteLine("Best: " + leadTimes.sBestLeadTime + " " + leadTimes.sBestFactory);
            };
            Application.Run(form);
        }
    }
}
