/*
 * Shows a persistent modal dialog with an autocomplete for choosing a specification and, on
 * confirmation, stores the chosen value in session storage under the key "Spec". Another component
 * opens it through ShowDlg and may preselect a value. The dialog field holds the dialog's
 * visibility, and the modal's Value/ValueChanged pair keeps it in sync. OK runs OnSave and then
 * HandleOK, which closes the dialog, re-renders and persists Spec; Cancel only closes it and
 * writes nothing.
 */
using BlazorComponent;
using Mxl.Blazor.Presets;
using Mxl.Web.Components;
using Mxl.Web.Events;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Collections;
using System.Linq.Expressions;
using MiniExcelLibs;
using WorkOrder.Services;
using WorkOrder.Model;
using Mxl.Blazor;
using WorkOrder.Model.VM;
using System.Reflection.Metadata;
using Mxl.Web.Global;

namespace WorkOrder.Shared
{
    public class SelectSpec : ProComponentBase
    {
        [Inject] private ManualValidationService ValidationSer { get; set; }
        [Inject] private GroupServices GroupSer { get; set; }
        [Inject] private SystemLogServices SysLogSer { get; set; }
        [Inject] private CommGroupServices CommGroupSer { get; set; }
        [Inject] private PasswordServices PwdSer { get; set; }
        [Inject] private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }
        [Inject] private TaskMgtServices TaskMgtSer { get; set; }
        [Inject] private UserService UserSer { get; set; }
        [Inject] private AvaloniaFileService FileService { get; set; }
        [Inject] private IPopupService PopupService { get; set; }
        [Inject] private Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }
        [Inject] private NavigationManager NavMan { get; set; }
        [Inject] private ISessionStorageService SessionStorageSer { get; set; }
        [Inject] private ILocalStorageService LocalStorageSer { get; set; }

        /// <summary>
        /// Drives the modal's visibility through the Value/ValueChanged binding below, so when the
        /// modal closes itself this field becomes false as well.
        /// </summary>
        public bool dialog { get; set; }
        /// <summary>
        /// Holds the selected item's Id, because ItemValue maps each SpecModel to Id rather than
        /// Name; it stays null until the user picks an item or ShowDlg passes one in.
        /// </summary>
        private string Spec { get; set; }
        /// <summary>
        /// These are the only options the autocomplete offers: a single entry whose Name and Id are
        /// both "C3", so picking it sets Spec to "C3".
        /// </summary>
        private List<SpecModel> SpecList = new()
        {
            new SpecModel{Name="C3",Id="C3"}
        };

        /// <summary>
        /// Nests an autocomplete in a card inside the modal, all inside a right-justified row. The
        /// sequence numbers are fixed literals so Blazor's diffing can match frames across renders,
        /// and each must stay unique within this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MxRow>(0);
            __builder.AddComponentParameter(1, "Justify", (StringEnum<JustifyTypes>)JustifyTypes.End);
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<PModal>(3);
                modal.AddComponentParameter(4, "Title", T("SelectSpecification"));
                modal.AddComponentParameter(5, "Persistent", true);
                modal.AddComponentParameter(6, "OnSave", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnSave));
                modal.AddComponentParameter(7, "CancelText", T("Cancel"));
                modal.AddComponentParameter(8, "SaveText", T("OK"));
                modal.AddComponentParameter(9, "OnCancel", EventCallback.Factory.Create<ModalActionEventArgs>(this, OnCancel));
                modal.AddComponentParameter(10, "MaxWidth", (StringNumber)400);
                modal.AddComponentParameter(11, "Value", dialog);
                // Writes the modal's own visibility changes back into dialog; without it, the next
                // render would pass the stale value and could reopen a closed dialog.
                modal.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => dialog = value));
                modal.AddAttribute(13, "ChildContent", (RenderFragment)(card =>
                {
                    card.OpenComponent<MxCard>(14);
                    card.AddComponentParameter(15, "Elevation", (StringNumber)0);
                    card.AddAttribute(16, "ChildContent", (RenderFragment)(cardText =>
                    {
                        cardText.OpenComponent<MxCardText>(17);
                        cardText.AddAttribute(18, "ChildContent", (RenderFragment)(container =>
                        {
                            container.OpenComponent<MxContainer>(19);
                            container.AddAttribute(20, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenComponent<MxRow>(21);
                                row.AddComponentParameter(22, "Class", "mt-5");
                                row.AddAttribute(23, "ChildContent", (RenderFragment)(col =>
                                {
                                    col.OpenComponent<MxCol>(24);
                                    col.AddComponentParameter(25, "Sm", (StringNumber)12);
                                    col.AddComponentParameter(26, "Md", (StringNumber)12);
                                    col.AddAttribute(27, "ChildContent", (RenderFragment)(field =>
                                    {
                                        field.OpenComponent<MxAutocomplete<SpecModel, string, string>>(28);
                                        field.AddComponentParameter(29, "Items", (IList<SpecModel>)SpecList);
                                        field.AddComponentParameter(30, "Label", T("Specification"));
                                        field.AddComponentParameter(31, "ItemText", new Func<SpecModel, string>(r => r.Name));
                                        field.AddComponentParameter(32, "ItemValue", new Func<SpecModel, string>(r => r.Id));
                                        // Value, ValueChanged and ValueExpression together form
                                        // the standard two-way binding trio. ValueExpression tells
                                        // form validation which field (Spec) is bound.
                                        field.AddComponentParameter(33, "Value", Spec);
                                        field.AddComponentParameter(34, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Spec = value));
                                        field.AddComponentParameter(35, "ValueExpression", (Expression<Func<string>>)(() => Spec));
                                        field.CloseComponent();
                                    }));
                                    col.CloseComponent();
                                }));
                                row.CloseComponent();
                            }));
                            container.CloseComponent();
                        }));
                        cardText.CloseComponent();
                    }));
                    card.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Only hides the dialog. Spec keeps whatever the autocomplete last set, so a later OK
        /// would store that value even though this cancel saved nothing.
        /// </summary>
        private void OnCancel()
        {
            dialog = false;
        }
        /// <summary>
        /// Hides the dialog before awaiting HandleOK, which sets the flag again and performs the
        /// re-render and the storage write.
        /// </summary>
        private async Task OnSave()
        {
            dialog = false;
            await HandleOK();
        }
        /// <summary>
        /// Passing null keeps the previous Spec, so reopening shows the last selection.
        /// StateHasChanged is needed because a call from another component does not by itself
        /// re-render this one.
        /// </summary>
        public void ShowDlg(string spec = null)
        {
            dialog = true;
            if (spec != null)
            {
                Spec = spec;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Re-renders through InvokeAsync so the update runs on the renderer's dispatcher, then
        /// saves Spec under "Spec" (null if nothing was chosen). SideBar reads this same key to
        /// choose its menu.
        /// </summary>
        private async Task HandleOK()
        {
            dialog = false;
            await InvokeAsync(StateHasChanged);
            await SessionStorageSer.SetItem<string>("Spec", Spec);
        }
    }
}
