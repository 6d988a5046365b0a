/*
 * Builds a 100 by 100 BlazorDatasheet sheet of sample content: labels, a date, a select, a
 * formatted number, a boolean, a SUM formula, a merged region, background and alignment formats, a
 * colour-scale conditional format and custom headings. All of the setup runs inside one batch with
 * command history paused. The row and column methods act on the edge of the current active
 * selection region and return without changing anything when no region is selected.
 * BuildRenderTree emits nothing, and Theme maps IsDarkMode to a theme name.
 */
using BlazorDatasheet.Core.Data;
using BlazorDatasheet.Core.Formats;
using BlazorDatasheet.DataStructures.Geometry;
using BlazorDatasheet.Render;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Mxl.Web.Global;
using Mxl.Web.Services;
using System;
using System.Collections.Generic;
using WorkOrder.Model.VM;
using WorkOrder.Services;

namespace WorkOrder.Pages
{
    [Route("/Test")]
    public class Test : ProComponentBase
    {
        /// <summary>
        /// Assigned in OnInitialized; the row and column methods dereference it, so they require
        /// initialization to have run first.
        /// </summary>
        private Sheet Sheet;
        private BlazorDatasheet.Datasheet _datasheet;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
        }

        /// <summary>
        /// Yields "dark" while IsDarkMode is true and "default" otherwise.
        /// </summary>
        private string Theme => IsDarkMode ? "dark" : "default";
        private bool IsDarkMode { get; set; }

        /// <summary>
        /// Inserts one row at the index of the active region's top row.
        /// </summary>
        private void InsertRowAfterSelection() 
        { 
            // Without an active region there is no row index to use, so the sheet is left
            // unchanged.
            if (Sheet.Selection.ActiveRegion == null)
                return;

            Sheet.Rows.InsertRowAt(Sheet.Selection.ActiveRegion.TopLeft.row, 1);
        }

        private void InsertColAfterSelection()
        {
            if (Sheet.Selection.ActiveRegion == null)
                return;
            // Inserts one column at the index of the active region's left column.
            Sheet.Columns.InsertAt(Sheet.Selection.ActiveRegion.TopLeft.col, 1);

        }

        private void RemoveCol()
        {
            if (Sheet.Selection.ActiveRegion == null)
                return;

            // Removes exactly one column, the leftmost of the selection, so a selection that spans
            // several columns loses only that one.
            Sheet.Columns.RemoveAt(Sheet.Selection.ActiveRegion.Left, 1);
        }

        private void RemoveRow()
        {
            if (Sheet.Selection.ActiveRegion == null)
                return;

            // Removes only the top row of the selection, for the same reason as in RemoveCol.
            Sheet.Rows.RemoveAt(Sheet.Selection.ActiveRegion.Top, 1);
        }

        protected override void OnInitialized()
        {
            // One validator instance backs the options for both cell (1,3) and the select cell at
            // (4,4).
            var validator = new BlazorDatasheet.Core.Validation.SourceValidator(
                new List<string> { "Option 1", "Option 2" }, false);
            Sheet = new Sheet(100, 100);
            // Batching groups the whole setup into one update, and pausing history keeps it off
            // the undo stack. Both must be undone by the EndBatchUpdates and ResumeHistory calls
            // at the end.
            Sheet.BatchUpdates();
            Sheet.Commands.PauseHistory();
            Sheet.Validators.Add(4, 0, new BlazorDatasheet.Core.Validation.NumberValidator(true));
            Sheet.Validators.Add(1, 3, validator);

            Sheet.Cells[0, 0].Value = "Blazor datasheet";

            // Set a date cell
            Sheet.Cells[3, 3].Value = "Date/Time:";
            Sheet.Cells[3, 4].Type = "datetime";
            Sheet.Cells[3, 4].Value = DateTime.Now;

            // Set a select cell
            Sheet.Cells[4, 3].Value = "Select:";
            Sheet.Cells[4, 4].Type = "select";
            // The select cell starts on the first option in the validator's source list.
            Sheet.Cells[4, 4].Value = validator.ValidationSource[0];
            Sheet.Validators.Add(4, 4, validator);


            // A number cell with its format defined.
            Sheet.Cells[0, 3].Type = "number";
            // N5 is the .NET numeric format with five decimal places, so 201.2567884 is shown as
            // 201.25679.
            Sheet.Cells[0, 3].Format = new CellFormat() { StringFormat = "N5" };
            Sheet.Cells[0, 3].Value = 201.2567884;

            // A boolean cell
            Sheet.Cells[5, 3].Value = "Bool:";
            Sheet.Cells[5, 4].Type = "boolean";
            Sheet.Cells[5, 4].Value = false;

            // Merge some cells.
            Sheet.Cells.Merge(new Region(14, 15, 4, 5));

            // Values summed by the formula below
            for (int i = 1; i < 5; i++)
            {
                // Places 2, 4, 6 and 8 in rows 1 to 4 of column 1, which are cells B2 to B5 in A1
                // notation.
                Sheet.Cells[i, 1].Value = i * 2;
            }

            Sheet.Cells[5, 0].Value = "Sum:";
            // Sums the four values above: 2 + 4 + 6 + 8 = 20.
            Sheet.Cells[5, 1].Formula = "=SUM(B2:B5)";

            // Cells can be assigned a format using SetFormat
            Sheet.SetFormat(new Region(8, 10, 0, 4), new CellFormat() { BackgroundColor = "#c8d9ed" });
            // Rows 3 to 5 of column 3 hold the "Date/Time:", "Select:" and "Bool:" labels, so this
            // right-aligns those labels.
            Sheet.SetFormat(new Region(3, 5, 3, 3), new CellFormat() { TextAlign = "right" });

            for (int i = 14; i <= 17; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Cell (i, j) gets i + j, so values run from 14 at (14,0) to 20 at (17,3).
                    // This range feeds the colour scale applied below.
                    Sheet.Cells[i, j].Value = i + j;
                }
            }


            // Conditional formats can be applied
            Sheet.ConditionalFormats.Apply(new Region(14, 17, 0, 4), new BlazorDatasheet.Core.Formats.DefaultConditionalFormats.NumberScaleConditionalFormat(System.Drawing.Color.Aqua, System.Drawing.Color.Chocolate));


            // Heading can be added after the sheet has been created
            Sheet.Rows.SetHeadings(7, 7, "Custom Row");
            // Only row 7 and column 5 get custom headings; all other rows and columns keep their
            // default ones.
            Sheet.Columns.SetHeadings(5, 5, "Custom Col");

            // Ending the batch applies the setup as one update, and resuming history means later
            // user edits can be undone.
            Sheet.EndBatchUpdates();
            Sheet.Commands.ResumeHistory();

        }

        /// <summary>
        /// No member of this page uses any of the services injected below.
        /// </summary>
        [Inject] private ManualValidationService ValidationSer { get; set; }
        [Inject] private GroupServices GroupSer { get; set; }
        [Inject] private SystemLogServices SysLogSer { get; set; }
        [Inject] private CommGroupServices CommGroupSer { get; set; }
        [Inject] private PasswordServices PwdSer { get; set; }
        [Inject] private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject] private TaskMgtServices TaskMgtSer { get; set; }
        [Inject] private UserService UserSer { get; set; }
        [Inject] private AvaloniaFileService FileService { get; set; }
        [Inject] private Mxl.Blazor.IPopupService PopupService { get; set; }
        [Inject] private IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject] private NavigationManager NavMan { get; set; }
        [Inject] private WorkOrder.Services.ISessionStorageService SessionStorageSer { get; set; }
        [Inject] private WorkOrder.Services.ILocalStorageService LocalStorageSer { get; set; }

    }
}
