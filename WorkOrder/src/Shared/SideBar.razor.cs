/*
 * Renders the left navigation: a login button until session storage holds true for "IsConnected",
 * and a treeview of menu items after that. The menu items come from a per-specification menu class
 * that is located by reflection from the "Spec" session value, and only when "IsLoginSuccess" is
 * also true. OnInitializedAsync loads these values once, and Refresh reloads them on demand and
 * re-renders. The login button dispatches a BarClick message with null Com and Spec, and a leaf
 * node's icon button navigates to its PageUrl.
 */
using BlazorComponent;
using Mxl.Blazor.Presets;
using Mxl.Web.Components;
using Mxl.Web.Events;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MiniExcelLibs;
using WorkOrder.Services;
using WorkOrder.Model;
using Mxl.Blazor;
using WorkOrder.Model.VM;
using Mxl.Web.Global;
using Microsoft.AspNetCore.Components.Web;
using System.Runtime.CompilerServices;

namespace WorkOrder.Shared
{
    public class SideBar:ProComponentBase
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
        /// Stays empty until InitTreeData finds a menu type. If the user is connected but login has
        /// not succeeded or no spec is stored, the tree renders with no items.
        /// </summary>
        private List<VMMenu> treeData = new();
        /// <summary>
        /// Holds the keys (node Names, per ItemKey) of the expanded nodes. It starts with "public"
        /// so a node with that Name begins expanded, and OpenChanged replaces the whole list as the
        /// user toggles nodes.
        /// </summary>
        private List<String> initiallyOpen = new List<string>
        {
            "public"
        };
        /// <summary>
        /// Nullable because the session values may be missing. Null counts as not connected, since
        /// only an exact true selects the tree branch.
        /// </summary>
        private bool? IsConnected {  get; set; }
        private bool? IsLoginSuccess {  get; set; }
        private string ConnectedSpec { get; set; }

        /// <summary>
        /// Chooses one of two layouts: the treeview when IsConnected is true, otherwise a centered
        /// login button. The return after the tree keeps the button from rendering as well.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (IsConnected == true)
            {
                __builder.OpenComponent<MxTreeview<VMMenu, string>>(0);
                __builder.AddComponentParameter(1, "Items", treeData);
                __builder.AddComponentParameter(2, "Activatable", true);
                // The untranslated Name identifies each node and is what initiallyOpen entries are
                // matched against, while ItemText shows the Name passed through T.
                __builder.AddComponentParameter(3, "ItemKey", new Func<VMMenu, string>(u => u.Name));
                __builder.AddComponentParameter(4, "ItemChildren", new Func<VMMenu, List<VMMenu>>(u => u.Children));
                __builder.AddComponentParameter(5, "ItemText", new Func<VMMenu, string>(u => T(u.Name)));
                __builder.AddComponentParameter(6, "OpenOnClick", true);
                __builder.AddComponentParameter(7, "Open", initiallyOpen);
                __builder.AddComponentParameter(8, "OpenChanged", EventCallback.Factory.Create<List<string>>(this, value => initiallyOpen = value));
                __builder.AddAttribute(9, "PrependContent", (RenderFragment<TreeviewItem<VMMenu>>)(context => prepend =>
                {
                    // Nodes without a PageUrl are treated as folders and get an open or closed
                    // folder icon that follows context.Open. The return stops them from also
                    // getting the navigation button.
                    if (string.IsNullOrEmpty(context.Item.PageUrl))
                    {
                        prepend.OpenComponent<MxIcon>(10);
                        prepend.AddAttribute(11, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddContent(12, context.Open ? "mdi-folder-open" : "mdi-folder");
                        }));
                        prepend.CloseComponent();
                        return;
                    }
                    // Leaf nodes get a button showing the item's own Icon. Navigation happens only
                    // through this button, because OpenOnClick on the row only expands or
                    // collapses the node.
                    prepend.OpenComponent<MxButton>(13);
                    prepend.AddComponentParameter(14, "Color", "#EBF3FF");
                    prepend.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => TreeNodeClick(context.Item.PageUrl)));
                    prepend.AddAttribute(16, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<MxIcon>(17);
                        button.AddAttribute(18, "ChildContent", (RenderFragment)(icon =>
                        {
                            icon.AddContent(19, context.Item.Icon);
                        }));
                        button.CloseComponent();
                    }));
                    prepend.CloseComponent();
                }));
                __builder.CloseComponent();
                return;
            }
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "style", "display:flex;justify-content: center;align-items: flex-start;padding-top:20px");
            __builder.OpenComponent<MxButton>(22);
            __builder.AddComponentParameter(23, "Depressed", true);
            __builder.AddComponentParameter(24, "Color", "primary");
            // Dispatches BarClick with both Com and Spec set to null. The button itself changes no
            // local state.
            __builder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<Task>(() => Conn(null, null))));
            __builder.AddAttribute(26, "ChildContent", (RenderFragment)(button =>
            {
                button.OpenComponent<MxIcon>(27);
                button.AddComponentParameter(28, "Small", true);
                button.AddAttribute(29, "ChildContent", (RenderFragment)(icon =>
                {
                    icon.AddContent(30, "iconfont mx-usb");
                }));
                button.CloseComponent();
                button.AddContent(31, T("登录"));
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        protected async override Task OnInitializedAsync()
        {
            // Reads all three session values before building the tree. The tree is built only when
            // login succeeded and the spec is non-empty; otherwise treeData stays empty.
            IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
            ConnectedSpec = await SessionStorageSer.GetItem<string>("Spec");
            await base.OnInitializedAsync();
            if (IsLoginSuccess == true &&!string.IsNullOrEmpty(ConnectedSpec))
            {
                InitTreeData(ConnectedSpec);
            }

        }
        private void InitTreeData(string specname)
        {
            // Builds an assembly-qualified type name from the spec. For example, "C3" becomes
            // "WorkOrder.Model.Spec.C3.C3_LeftMenu, WorkOrder.Model". Type.GetType returns null
            // for an unknown name, in which case treeData keeps its current contents.
            Type specMenuType = Type.GetType($"WorkOrder.Model.Spec.{specname}.{specname}_LeftMenu, WorkOrder.Model");
            if (specMenuType != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor on the menu
                // type.
                Model.Abstract.IMenu menu = Activator.CreateInstance(specMenuType) as Model.Abstract.IMenu;
                treeData = menu.GetLeftMenu();
            }
        }
        private async Task Conn(string com=null,string spec=null)
        {
            // Wraps the arguments in a BarClick message and hands it to the dispatch service.
            // Nothing here awaits or reacts to the result.
            DispatchService.Dispatch(new Mxl.Web.Services.DispatchEntry<VMMsgData>
            {
                Entry = new VMMsgData(MsgType.BarClick)
                {
                    Com=com,
                    Spec=spec
                }
            });
        }
        /// <summary>
        /// Re-reads the flags and spec so the view switches between button and tree, and reloads
        /// treeData when login succeeded and a spec exists.
        /// </summary>
        public async Task Refresh()
        {
            IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
            IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
            ConnectedSpec = await SessionStorageSer.GetItem<string>("Spec");
            // When this condition fails, treeData is not cleared, so a previously loaded menu
            // remains in place.
            if (IsLoginSuccess == true && !string.IsNullOrEmpty(ConnectedSpec))
            {
                InitTreeData(ConnectedSpec);
            }
            // Uses InvokeAsync because Refresh may be called from outside this component's own
            // event handling.
            await InvokeAsync(StateHasChanged);

        }
        private void TreeNodeClick(string url)
        {
            // Navigates to the URL exactly as stored in the menu item; a relative URL resolves
            // against the app's base URI.
            NavMan.NavigateTo(url);
        }
       
    }
}
