/*
 * Saves and restores a grid control's column layout as a text file of Key=Value lines. SaveLayout
 * writes one block per column: a FieldName line followed by VisibleIndex, Visible, FixedWidth and
 * Width lines. LoadSavedLayout walks the lines and treats each FieldName line as the start of a
 * block. It applies the lines that follow to the matching column until the next FieldName line.
 * The nested SettingKV splits each line the loader reads into key and value.
 */
using System;
using System.Linq;
using System.IO;
using DevExpress.Garsator.Grid;

namespace Audit
{
    public class GridControlLayoutSavior
    {
        public void LoadSavedLayout(GridControl gridcontrol, string path)
        {
            string[] lines = File.ReadAllLines(path);
            bool reading = true;
            int lIndex = 0;
            // The loop ends once lIndex reaches the line count; each pass consumes at least one
            // line.
            while(reading)
            {
                SettingKV thisLine = new SettingKV(lines[lIndex]);

                if (thisLine.Key == "FieldName")
                {
                    // Columns whose field name contains "EZ " are never matched, so their saved
                    // settings are skipped. Among the other columns, the first one with that exact
                    // field name wins.
                    var thisColumn = gridcontrol.Columns.
                        Where(c => !c.FieldName.Contains("EZ ")).
                        Where(col => col.FieldName == thisLine.Value).FirstOrDefault();
                    // Step past the FieldName line. If no column matched, the property lines that
                    // follow have other keys, so the else branch below consumes them one at a
                    // time.
                    lIndex++;
                    if(thisColumn != null)
                    {
                        // Stops at the next FieldName line without consuming it, so the outer loop
                        // starts the next block there.
                        while (lIndex < lines.Length && new SettingKV(lines[lIndex]).Key != "FieldName")
                        {
                            SettingKV subLine = new SettingKV(lines[lIndex]);
                            switch(subLine.Key)
                            {
                                case "VisibleIndex":
                                    int vis;
                                    if(int.TryParse(subLine.Value, out vis))
                                    {
                                        thisColumn.VisibleIndex = vis;
                                    }
                                    else
                                    {
                                        Console.WriteLine("Error: Saved VisibleIndex not an integer");
                                    }
                                    break;
                                case "Visible":
                                    // Any text other than exactly True hides the column.
                                    // bool.ToString writes True or False, so saved files load back
                                    // as they were saved.
                                    if(subLine.Value == "True")
                                    {
                                        thisColumn.Visible = true;
                                    }
                                    else
                                    {
                                        thisColumn.Visible = false;
                                    }
                                    break;
                                case "Width":
                                    int width;
                                    if(int.TryParse(subLine.Value, out width))
                                    {
                                        thisColumn.Width = width;
                                    }
                                    break;
                                // SaveLayout never writes ActualWidth, but it is accepted and
                                // applied to Width, so whichever of Width and ActualWidth comes
                                // later in a block wins.
                                case "ActualWidth":
                                    int aw;
                                    if(int.TryParse(subLine.Value, out aw))
                                    {
                                        thisColumn.Width = aw;
                                    }
                                    break;
                                case "FixedWidth":
                                    if(subLine.Value == "True")
                                    {
                                        thisColumn.FixedWidth = true;
                                    }
                                    else
                                    {
                                        thisColumn.FixedWidth = false;
                                    }
                                    break;
                                default:
                                    // Unknown keys are reported and skipped. So are lines without
                                    // an equals sign, whose Key stays null.
                                    Console.WriteLine("Property Key Not Handled: " + subLine.Key);
                                    break;
                            }
                            lIndex++;
                        }
                    }                    
                }
                else
                {
                    lIndex++;
                }
                if (lIndex >= lines.Length)
                {
                    reading = false;
                }
            }
        }

        public void SaveLayout(GridControl gridcontrol, string path)
        {
            string output = "";

            foreach (GridColumn col in gridcontrol.Columns)
            {
                // An empty field name is saved as the text null, which on load matches only a
                // column literally named null. Example block: FieldName=Speed, VisibleIndex=2,
                // Visible=True, FixedWidth=False, Width=120, one per line.
                output += "FieldName=" + (col.FieldName != "" ? col.FieldName : "null") + "\n";
                output += String.Format("VisibleIndex={0}\n", col.VisibleIndex);
                output += String.Format("Visible={0}\n", col.Visible);
                output += String.Format("FixedWidth={0}\n", col.FixedWidth);
                output += String.Format("Width={0}\n", col.Width);
            }
            File.WriteAllText(path, output);
        }

        

        class SettingKV
        {
            public string Key{ get { return _key; } set{ _key = value; } }
            public string Value{ get { return _value; } set{ _value = value; } }
            private string _key = null;
            private string _value = null;


            /// <summary>
            /// Splits at the first equals sign, so a value may contain more of them: for a=b=c the
            /// key is a and the value is b=c. Without any equals sign, Key and Value both stay
            /// null.
            /// </summary>
            public SettingKV(string line)
            {
                int EqAt = line.IndexOf("=");
                if(EqAt != -1)
                {
                    Key = line.Substring(0, EqAt);
                    Value = line.Substring(EqAt + 1);
                }                
            }
        }
    }
}
