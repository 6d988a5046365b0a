/*
 * Renders a sidebar menu tree and keeps its highlighted item in step with the browser location. On
 * initialization it reads login and spec values from session storage and, if the user is logged in
 * with a spec, builds the tree from a spec-specific menu class found by reflection. Selecting a
 * single item navigates to its page, and each later navigation re-marks the matching item as
 * active. Context-menu handlers add or remove children on the clicked item.
 */
using RendarenHelper.Comm;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WorkOrder.Model;
using WorkOrder.Model.Abstract;
using WorkOrder.Model.VM;
using WorkOrder.Services;

namespace WorkOrder.Shared
{
  public partial class SidebarTree : Mxl.Web.Global.ProComponentBase
  {
    [Inject]
    private NavigationManager NavMan { get; set; }

    [Inject]
    private ManualValidationService ValidationSer { get; set; }

    [Inject]
    private GroupServices GroupSer { get; set; }

    [Inject]
    private SystemLogServices SysLogSer { get; set; }

    [Inject]
    private CommGroupServices CommGroupSer { get; set; }

    [Inject]
    private PasswordServices PwdSer { get; set; }

    [Inject]
    private TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }

    [Inject]
    private TaskMgtServices TaskMgtSer { get; set; }

    [Inject]
    private UserService UserSer { get; set; }

    [Inject]
    private AvaloniaFileService FileService { get; set; }

    [Inject]
    private Mxl.Blazor.IPopupService PopupService { get; set; }

    [Inject]
    private Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }

    [Inject]
    private ISessionStorageService SessionStorageSer { get; set; }

    [Inject]
    private ILocalStorageService LocalStorageSer { get; set; }

    [Parameter]
    public Action Conn { get; set; }

    private bool? IsConnected { get; set; }
    private bool? IsLoginSuccess { get; set; }

    private string ConnectedSpec { get; set; }
    protected override void OnInitialized()
    {
      base.OnInitialized();
    }
    private async Task CtxItem1Handler(VMMenu item)
    {
      item.AddChild();
    }

    private async Task CtxItemDeleteHandler(VMMenu item)
    {
      item.DeleteChild(item);
    }

    List<VMMenu> treeData = new List<VMMenu>();

    /// <summary>
    /// Names of the highlighted items; the default entry stays only until the first location change
    /// clears it.
    /// </summary>
    List<string> _active = new List<string>() { "Menu_Info" };
    List<string> initiallyOpen = new List<string>() { "public" };


    private void TreeActiveUpdate(List<VMMenu> data)
    {
      if (data != null && data.Count == 1)
      {
        // Joins the page and its parameter, e.g. PageUrl "/task" and UrlParam "5" give "/task/5";
        // a null UrlParam leaves a trailing slash.
        string data2 = $"{data[0].PageUrl}/{data[0].UrlParam}";
        NavMan.NavigateTo(data2);
      }
    }

    protected override async Task OnInitializedAsync()
    {
      IsConnected = await SessionStorageSer.GetItem<bool?>("IsConnected");
      IsLoginSuccess = await SessionStorageSer.GetItem<bool?>("IsLoginSuccess");
      ConnectedSpec = await SessionStorageSer.GetItem<string>("Spec");
      await base.OnInitializedAsync();
      // The tree is built only for an explicit true login flag and a non-empty spec; otherwise
      // treeData stays an empty list.
      if (IsLoginSuccess == true && !string.IsNullOrEmpty(ConnectedSpec))
      {
        this.InitTreeData(ConnectedSpec);
      }
      NavMan.LocationChanged += OnLocationChanged;
    }
    private void InitTreeData(string specname)
    {
      // For spec "X" this resolves "WorkOrder.Model.Spec.X.X_LeftMenu" in the WorkOrder.Model
      // assembly; an unknown spec yields null and the tree stays empty.
      Type type = Type.GetType($"WorkOrder.Model.Spec.{specname}.{specname}_LeftMenu, WorkOrder.Model");
      if (type != null)
      {
        IMenu obj = Activator.CreateInstance(type) as IMenu;
        this.treeData = obj.GetLeftMenu();
        _ = SpecListening.C3_Table["C3_BasicInfo_PTTID"];
        this.initiallyOpen = new List<string>
        {
            "任务管理"
        };
      }

    }

    void OnLocationChanged(object sender, LocationChangedEventArgs e)
    {
      // LocationChanged can be raised outside the renderer's context, so the update and re-render
      // are marshalled through InvokeAsync.
      _ = InvokeAsync(() =>
      {
        this.UpdateActiveMenu();
        this.StateHasChanged();
      });
    }

    void UpdateActiveMenu()
    {
      var uri = NavMan.ToAbsoluteUri(NavMan.Uri);
      var localPath = uri.AbsolutePath;
      // Drops one trailing slash so "/tasks/" matches "/tasks", while the root "/" is kept.
      if (localPath.Length > 1 && localPath.EndsWith("/"))
      {
        localPath = localPath.Substring(0, localPath.Length - 1);
      }
      _active.Clear();

      // 尝试在 treeData 中找到匹配当前页面的菜单项
      VMMenu matchedItem = treeData?.FirstOrDefault(item =>
          item.PageUrl != null &&
          (item.PageUrl).Equals(localPath, StringComparison.OrdinalIgnoreCase));

      if (matchedItem != null)
      {
        _active.Add(matchedItem.Name);
      }
    }
  }
}
