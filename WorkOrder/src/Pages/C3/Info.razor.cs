/*
 * Shows a C3 device's information panel, read-only by default: a product picture on the left and
 * six labelled text inputs on the right for model, equipment name, PTTID, group name, permission
 * level and a sales-region label. OnInitializedAsync builds a fresh C3_BasicInfo from the cached
 * basic-info and fixed-info objects in SpecListening.C3_Table2. It resolves the group name through
 * GroupSer, and seeds group and comm-group data through the two services when their lists come
 * back empty. On the way it may record the PTTID in SpecListening.C3_Table and update and save the
 * matching comm group's IsCreateTask flag from the permission level. The render tree reads
 * form_BasicInfo and IsDisabled on every render, so the inputs show whatever initialisation left
 * in them.
 */
using BlazorComponent;
using RendarenHelper;
using RendarenHelper.Comm;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using MiniExcelLibs;
using Mxl.Blazor;
using Mxl.Web;
using Mxl.Web.Global;
using Mxl.Web.Interfaces;
using Mxl.Web.Services;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;
using WorkOrder.Model;
using WorkOrder.Model.Spec;
using WorkOrder.Model.VM;
using WorkOrder.Services;

namespace WorkOrder.Pages.C3;


/// <summary>
/// This page is reached at this route.
/// </summary>
[Route("/C3/Info")]
public class Info : ProComponentBase
{
    /// <summary>
    /// Defaults to true, so every input on the page is shown read-only unless something sets this
    /// to false.
    /// </summary>
    public bool IsDisabled { get; set; } = true;
    /// <summary>
    /// Every input in the render tree reads and writes a property of this object.
    /// OnInitializedAsync replaces the whole instance, so any value set here before initialisation
    /// is discarded and only the fields filled during initialisation reach the screen.
    /// </summary>
    public C3_BasicInfo form_BasicInfo { get; set; } = new C3_BasicInfo();

    /// <summary>
    /// Each Id is the numeric region code and Name is the text key that goes with it.
    /// </summary>
    private List<ComBoboxType> SaleAreaList = new List<ComBoboxType>
    {
        new ComBoboxType {Name = "Region_AllSpreadSpectrum",Id = 0},
        new ComBoboxType {Name = "Region_US",Id = 1},
        new ComBoboxType {Name = "Region_EU",Id = 2 }
    };
    /// <summary>
    /// The first argument of each builder call is a sequence number that is unique within this
    /// method and fixed for each call site. The renderer matches frames between renders by these
    /// numbers, so inserting a new element means giving it a fresh number rather than renumbering
    /// or reusing the existing ones.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The sizer padding gives the image box a 4:5 height-to-width shape, and "contain" keeps
        // the whole picture visible on white instead of cropping it.
        __builder.AddMarkupContent(0, "<style>\r\n    .m-responsive__sizer\r\n    {\r\n    padding-bottom:125% !important;\r\n    }\r\n\r\n    .m-image__image--cover {\r\n    background-size: contain !important;\r\n    background-color: white !important;\r\n    }\r\n</style>\r\n");
        // Each OpenComponent here is paired with a CloseComponent at the same nesting level, and
        // parameters can only be added between the two. A missing or misplaced close makes the
        // frame sequence invalid for everything that follows.
        __builder.OpenComponent<global::Mxl.Web.Components.MxContainer>(1);
        // Fluid lets the outer container take the full available width instead of a fixed maximum.
        __builder.AddComponentParameter(2, "Fluid", true);
        // Child content is passed as a RenderFragment lambda. Its builder parameter is numbered by
        // nesting depth, and the lambda runs when the child component renders its content, not
        // when this line executes.
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::Mxl.Web.Components.MxRow>(4);
            __builder2.AddAttribute(5, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // A second row nested inside the first holds the two columns: the picture on the
                // left and the field list on the right.
                __builder3.OpenComponent<global::Mxl.Web.Components.MxRow>(6);
                __builder3.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::Mxl.Web.Components.MxCol>(8);
                    // Together with the Cols value of 9 on the right-hand column, this splits the
                    // row 3 to 9 between the picture and the fields.
                    __builder4.AddComponentParameter(9, "Cols", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((3)));
                    __builder4.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<global::Mxl.Web.Components.MxCard>(11);
                        // An elevation of 0 asks the card for no raised shadow, so the picture
                        // sits flat in the column.
                        __builder5.AddComponentParameter(12, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((0)));
                        __builder5.AddComponentParameter(13, "Style", "");
                        __builder5.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                            // Only the image component sits inside the card. Its box shape and
                            // fill come from the style block at the top of the render tree.
                            __builder6.OpenComponent<global::Mxl.Blazor.MImage>(15);
                            // Bound to ProductImage, which stays null until OnInitializedAsync
                            // sets it.
                            __builder6.AddComponentParameter(16, "Src", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(ProductImage));
                            // The style block above sets the sizer padding with !important. If the
                            // image component sizes its box through that sizer class, the 125%
                            // padding takes precedence over the square shape this ratio would
                            // give.
                            __builder6.AddComponentParameter(17, "AspectRatio", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((1)));
                            // These class names are added to the image element's class list,
                            // alongside the cover-class rule from the style block that sets a
                            // white background.
                            __builder6.AddComponentParameter(18, "Class", "grey lighten-2");
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                    // Only whitespace text between the two columns. It carries no content and does
                    // not affect the bound values.
                    __builder4.AddMarkupContent(19, "\r\n            ");
                    __builder4.OpenComponent<global::Mxl.Web.Components.MxCol>(20);
                    // The right-hand column holds its own container, with one row per displayed
                    // field stacked top to bottom.
                    __builder4.AddComponentParameter(21, "Cols", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((9)));
                    __builder4.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                        __builder5.OpenComponent<global::Mxl.Web.Components.MxContainer>(23);
                        __builder5.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(25);
                            // Baseline alignment lines the label text up with the text inside the
                            // outlined input on the same row.
                            __builder6.AddComponentParameter(26, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(28);
                                // The label takes 4 width units and the input next to it takes 6,
                                // from the md breakpoint upward. Every field row repeats this 4
                                // and 6 pairing.
                                __builder7.AddComponentParameter(29, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(30, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(31);
                                    // flex-end pushes the label text to the right edge of its
                                    // column, so every caption ends next to its input.
                                    __builder8.AddComponentParameter(32, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(33, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // The caption is looked up through T, and the full-width
                                        // colon is added afterwards as plain markup. The colon is
                                        // therefore not part of the translation key and shows
                                        // whatever language T returns.
                                        __builder9.AddContent(34, T("机器型号"));
                                        __builder9.AddMarkupContent(35, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(36, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(37);
                                __builder7.AddComponentParameter(38, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(40);
                                    // Visible overflow keeps parts of the outlined input that
                                    // extend past the subheader's box from being clipped.
                                    __builder8.AddComponentParameter(41, "Style", "overflow:visible");
                                    __builder8.AddAttribute(42, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(43);
                                        // The label is left empty because the caption in the left
                                        // column already names the field.
                                        __builder9.AddComponentParameter(44, "Label", "");
                                        // Each field is bound as a plain string input, matching
                                        // the string-typed properties of form_BasicInfo.
                                        __builder9.AddComponentParameter(45, "Type", "string");
                                        __builder9.AddComponentParameter(46, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(47, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(48, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // The value is read from form_BasicInfo on each render.
                                        // After OnInitializedAsync replaces the object, the next
                                        // render shows the new object's MachineModel: "C3", or
                                        // "C63" for sales territory 2.
                                        __builder9.AddComponentParameter(49, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.MachineModel));
                                        // Two-way binding writes any edit back into
                                        // form_BasicInfo. While IsDisabled is true, these inputs
                                        // take no edits.
                                        __builder9.AddComponentParameter(50, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.MachineModel = __value, form_BasicInfo.MachineModel))));
                                        // ValueExpression gives the input a field identifier for
                                        // form_BasicInfo.MachineModel, which Blazor input
                                        // components use to attach validation state to the right
                                        // property.
                                        __builder9.AddComponentParameter(51, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.MachineModel));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(52, "\r\n                    ");
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(53);
                            __builder6.AddComponentParameter(54, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(55, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(56);
                                __builder7.AddComponentParameter(57, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(58, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(59);
                                    __builder8.AddComponentParameter(60, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(61, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // Same label layout as the model row. The caption is again
                                        // passed through T, with the colon appended outside the
                                        // key.
                                        __builder9.AddContent(62, T("设备名称"));
                                        __builder9.AddMarkupContent(63, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(64, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(65);
                                __builder7.AddComponentParameter(66, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(67, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(68);
                                    __builder8.AddComponentParameter(69, "Style", "overflow:visible");
                                    __builder8.AddAttribute(70, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(71);
                                        __builder9.AddComponentParameter(72, "Label", "");
                                        __builder9.AddComponentParameter(73, "Type", "string");
                                        __builder9.AddComponentParameter(74, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(75, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(76, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // EquipmentName is copied straight from the cached basic
                                        // info during initialisation. Without cached basic info it
                                        // keeps the C3_BasicInfo default.
                                        __builder9.AddComponentParameter(77, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.EquipmentName));
                                        __builder9.AddComponentParameter(78, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.EquipmentName = __value, form_BasicInfo.EquipmentName))));
                                        __builder9.AddComponentParameter(79, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.EquipmentName));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(80, "\r\n                    ");
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(81);
                            __builder6.AddComponentParameter(82, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(83, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(84);
                                __builder7.AddComponentParameter(85, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(86, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(87);
                                    __builder8.AddComponentParameter(88, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(89, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // The caption for the row that displays PTTID.
                                        __builder9.AddContent(90, T("设备ID"));
                                        __builder9.AddMarkupContent(91, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(92, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(93);
                                __builder7.AddComponentParameter(94, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(95, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(96);
                                    __builder8.AddComponentParameter(97, "Style", "overflow:visible");
                                    __builder8.AddAttribute(98, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(99);
                                        __builder9.AddComponentParameter(100, "Label", "");
                                        __builder9.AddComponentParameter(101, "Type", "string");
                                        __builder9.AddComponentParameter(102, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(103, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(104, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // This PTTID is also the value that initialisation may
                                        // write into SpecListening.C3_Table under
                                        // C3_BasicInfo_PTTID, and the key used to find the comm
                                        // group whose IsCreateTask flag is updated.
                                        __builder9.AddComponentParameter(105, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.PTTID));
                                        __builder9.AddComponentParameter(106, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.PTTID = __value, form_BasicInfo.PTTID))));
                                        __builder9.AddComponentParameter(107, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.PTTID));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(108, "\r\n                    ");
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(109);
                            __builder6.AddComponentParameter(110, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(111, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(112);
                                __builder7.AddComponentParameter(113, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(114, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(115);
                                    __builder8.AddComponentParameter(116, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(117, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // The caption for the row that displays the resolved group
                                        // name.
                                        __builder9.AddContent(118, T("分组名称"));
                                        __builder9.AddMarkupContent(119, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(120, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(121);
                                __builder7.AddComponentParameter(122, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(123, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(124);
                                    __builder8.AddComponentParameter(125, "Style", "overflow:visible");
                                    __builder8.AddAttribute(126, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(127);
                                        __builder9.AddComponentParameter(128, "Label", "");
                                        __builder9.AddComponentParameter(129, "Type", "string");
                                        __builder9.AddComponentParameter(130, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(131, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(132, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // GroupName is not stored in the cached basic info.
                                        // Initialisation looks it up from GroupID among the
                                        // groups, and an unmatched ID shows as an empty string.
                                        __builder9.AddComponentParameter(133, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.GroupName));
                                        __builder9.AddComponentParameter(134, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.GroupName = __value, form_BasicInfo.GroupName))));
                                        __builder9.AddComponentParameter(135, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.GroupName));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(136, "\r\n                    ");
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(137);
                            __builder6.AddComponentParameter(138, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(139, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(140);
                                __builder7.AddComponentParameter(141, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(142, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(143);
                                    __builder8.AddComponentParameter(144, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(145, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // The caption for the row that displays the permission
                                        // level.
                                        __builder9.AddContent(146, T("权限等级"));
                                        __builder9.AddMarkupContent(147, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(148, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(149);
                                __builder7.AddComponentParameter(150, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(151, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(152);
                                    __builder8.AddComponentParameter(153, "Style", "overflow:visible");
                                    __builder8.AddAttribute(154, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(155);
                                        __builder9.AddComponentParameter(156, "Label", "");
                                        __builder9.AddComponentParameter(157, "Type", "string");
                                        __builder9.AddComponentParameter(158, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(159, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(160, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // The permission level is shown as the translated enum
                                        // member name rather than the raw stored text. A stored
                                        // "2", for example, displays as T of whichever
                                        // PermissionLevelEnum member has value 2.
                                        __builder9.AddComponentParameter(161, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.PermissionLevel));
                                        __builder9.AddComponentParameter(162, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.PermissionLevel = __value, form_BasicInfo.PermissionLevel))));
                                        __builder9.AddComponentParameter(163, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.PermissionLevel));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                            __builder6.AddMarkupContent(164, "\r\n                    ");
                            __builder6.OpenComponent<global::Mxl.Web.Components.MxRow>(165);
                            __builder6.AddComponentParameter(166, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringEnum<global::BlazorComponent.AlignTypes>>((global::BlazorComponent.AlignTypes.Baseline)));
                            __builder6.AddAttribute(167, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(168);
                                __builder7.AddComponentParameter(169, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((4)));
                                __builder7.AddAttribute(170, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(171);
                                    __builder8.AddComponentParameter(172, "Style", "justify-content: flex-end;");
                                    __builder8.AddAttribute(173, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        // The caption for the row bound to EquipmentType.
                                        __builder9.AddContent(174, T("设备版本"));
                                        __builder9.AddMarkupContent(175, "：");
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                                __builder7.AddMarkupContent(176, "\r\n                        ");
                                __builder7.OpenComponent<global::Mxl.Web.Components.MxCol>(177);
                                __builder7.AddComponentParameter(178, "Md", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::BlazorComponent.StringNumber>((6)));
                                __builder7.AddAttribute(179, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                    __builder8.OpenComponent<global::Mxl.Web.Components.MxSubheader>(180);
                                    __builder8.AddComponentParameter(181, "Style", "overflow:visible");
                                    __builder8.AddAttribute(182, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                        __builder9.OpenComponent<global::Mxl.Web.Components.MxInput<global::System.String>>(183);
                                        __builder9.AddComponentParameter(184, "Label", "");
                                        __builder9.AddComponentParameter(185, "Type", "string");
                                        __builder9.AddComponentParameter(186, "Dense", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(187, "Outlined", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>((true)));
                                        __builder9.AddComponentParameter(188, "Disabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Boolean>(IsDisabled));
                                        // EquipmentType holds the translated sales-region text
                                        // chosen from fixedInfo.SaleTerr during initialisation,
                                        // and string.Empty for an unmapped territory.
                                        __builder9.AddComponentParameter(189, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(form_BasicInfo.EquipmentType));
                                        __builder9.AddComponentParameter(190, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.String>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => form_BasicInfo.EquipmentType = __value, form_BasicInfo.EquipmentType))));
                                        __builder9.AddComponentParameter(191, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Linq.Expressions.Expression<global::System.Func<global::System.String>>>(() => form_BasicInfo.EquipmentType));
                                        __builder9.CloseComponent();
                                    }
                                    ));
                                    __builder8.CloseComponent();
                                }
                                ));
                                __builder7.CloseComponent();
                            }
                            ));
                            __builder6.CloseComponent();
                        }
                        ));
                        __builder5.CloseComponent();
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        // Closes the outermost container opened at the start of the layout. After this call every
        // opened component has been closed.
        __builder.CloseComponent();
    }

    /// <summary>
    /// The Src bound in the render tree. Only this component writes it, and initialisation sets a
    /// fixed path for this model.
    /// </summary>
    private string ProductImage { get; set; }

    public int? Region { get; set; }

    /// <summary>
    /// Steps run in a fixed order: set the picture, create the form object, make sure group and
    /// comm-group data exist, then copy cached basic info (with its PTTID and permission side
    /// effects), then apply fixed info, and finally clear Frequency. Any exception other than one
    /// raised by the comm-group save propagates out of this method.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // The render tree reads this path for the product picture, so it is set before the first
        // render can use it.
        ProductImage = "img/spec/C3_2.png";
        // This is null when the assembly carries no informational version attribute.
        string? version = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        // A fresh object is created on every initialisation, so nothing shown from a previous load
        // carries over.
        form_BasicInfo = new C3_BasicInfo();
        // The default model name. The sales-territory block further down can replace it.
        form_BasicInfo.MachineModel = "C3";
        // Version receives the informational version read above, so it may be null.
        form_BasicInfo.Version = version;

        // A null list is treated as empty. When the list is empty, the defaults are seeded and the
        // list is read again, so the lookups below see the seeded groups.
        List<C3_DevicesGroup> groups = GroupSer.GetList() ?? new List<C3_DevicesGroup>();
        // Only an empty list triggers seeding. A non-empty list is used exactly as returned, even
        // if it holds only some of the default groups.
        if (groups.Count == 0)
        {
            // InitData runs synchronously and finishes its seeding before GetList is called again
            // on the next line.
            GroupSer.InitData();
            groups = GroupSer.GetList();
        }

        // Same seeding rule as for groups: a null or empty result triggers InitData and a second
        // read.
        List<C3_DevicesCommGroup> commGroups = CommGroupSer.GetList() ?? new List<C3_DevicesCommGroup>();
        if (commGroups.Count == 0)
        {
            CommGroupSer.InitData();
            // The re-read list is the one searched for the device's PTTID further down, so a comm
            // group seeded on this load can be matched and updated on the same load.
            commGroups = CommGroupSer.GetList();
        }

        ((ConcurrentDictionary<string, object>)SpecListening.C3_Table2).TryGetValue("C3_BasicInfo", out object basicInfoValue);
        // This is read before the block below can write the same key, so it reflects what was
        // cached before this page loaded.
        string cachedPttId = SpecListening.C3_Table["C3_BasicInfo_PTTID"] as string;
        // The cast of C3_Table2 to ConcurrentDictionary throws if the table holds another
        // dictionary type. TryGetValue leaves basicInfoValue null when the key is absent, and a
        // stored value of any other type is treated the same way.
        C3_BasicInfo temp_basicInfo = basicInfoValue as C3_BasicInfo;
        // Without cached basic info, the group, name, ID and permission fields keep their defaults
        // and no comm group is saved.
        if (temp_basicInfo != null)
        {
            // The group ID is taken from the cached object, so the form and the group-name lookup
            // below use the same ID.
            string groupId = temp_basicInfo.GroupID;
            form_BasicInfo.GroupID = groupId;
            // When the group ID matches no group, the name shows as an empty string rather than
            // null.
            form_BasicInfo.GroupName = groups.FirstOrDefault(u => u.GroupID == groupId)?.GroupName ?? "";
            // Copied as is. A null name shows as an empty input.
            form_BasicInfo.EquipmentName = temp_basicInfo.EquipmentName;
            // An unparseable non-empty value makes Enum.Parse throw here. In that case the PTTID
            // copy, the C3_Table write, the comm-group save and the fixed-info block never run,
            // and the exception leaves this method.
            if (!string.IsNullOrEmpty(temp_basicInfo.PermissionLevel))
            {
                // The stored value may be an enum name or a number. Either way it is normalised to
                // the member name, then passed through T for display. The check above keeps
                // Enum.Parse from seeing null or empty text.
                form_BasicInfo.PermissionLevel = T(Enum.Parse(typeof(PermissionLevelEnum), temp_basicInfo.PermissionLevel).ToString());
            }
            // Copied before the write below, which stores form_BasicInfo.PTTID. The value written
            // into C3_Table is therefore the cached object's PTTID.
            form_BasicInfo.PTTID = temp_basicInfo.PTTID;
            // The PTTID is written into the shared table only when that table holds no PTTID or an
            // empty one. An existing cached value is left as it is, so the first PTTID recorded
            // there is kept over later loads.
            if (string.IsNullOrEmpty(cachedPttId))
            {
                // The key is removed before Add so that Add never meets an entry that is already
                // there.
                SpecListening.C3_Table.Remove("C3_BasicInfo_PTTID");
                // The value added may itself be null or empty if the cached basic info had no
                // PTTID. In that case the condition above lets the next load replace it.
                SpecListening.C3_Table.Add("C3_BasicInfo_PTTID", form_BasicInfo.PTTID);
            }
            // An empty stored permission level is treated as "2". Enum.Parse accepts the numeric
            // text and returns that enum value, so the cast gives back the stored number, and
            // level 2 is the one that turns task creation off below. Text that matches neither a
            // member name nor a number makes Enum.Parse throw.
            int permissionLevel = (int)Enum.Parse(typeof(PermissionLevelEnum), string.IsNullOrEmpty(temp_basicInfo.PermissionLevel) ? "2" : temp_basicInfo.PermissionLevel);
            // An empty list skips the lookup and the save entirely.
            if (commGroups.Count > 0)
            {
                // The first comm group whose PTTID equals the device's PTTID is taken, except when
                // that PTTID is "0100". For "0100" no entry ever matches, so nothing is updated or
                // saved.
                C3_DevicesCommGroup tempDevice = commGroups.FirstOrDefault(u => u.PTTID == temp_basicInfo.PTTID && temp_basicInfo.PTTID != "0100");
                // No comm group matched, for example because the list has no entry with this PTTID
                // or the PTTID is "0100". In that case permissionLevel is computed but has no
                // effect on this load.
                if (tempDevice != null)
                {
                    // A level of exactly 2 stores false. Every other level stores true.
                    bool isCreateTask = !(permissionLevel == 2);
                    // Worked cases: a stored level of "" becomes "2" and gives false, and a stored
                    // "3" parses to 3 and gives true. The flag is set on the object before the
                    // save, so the object keeps the new value even if the save below throws.
                    tempDevice.IsCreateTask = isCreateTask;
                    try
                    {
                        // The save runs on a thread-pool thread so the page's initialisation is
                        // not held on the synchronous service call. Any exception it raises is
                        // caught here and initialisation carries on.
                        await Task.Run(() =>
                        {
                            // The device object with its updated flag is handed to OnSave. Because
                            // the call is awaited, the fixed-info block and the base
                            // initialisation wait for the save to finish or fail.
                            CommGroupSer.OnSave(tempDevice);
                        });
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        ((ConcurrentDictionary<string, object>)SpecListening.C3_Table2).TryGetValue("C3_FixedInfo", out object fixedInfoValue);
        // The `as` cast yields null both for a missing key and for a value of another type, and
        // both cases skip the block.
        C3_FixedInfo fixedInfo = fixedInfoValue as C3_FixedInfo;
        // When there is no cached fixed info, EquipmentType keeps its default and the model stays
        // "C3".
        if (fixedInfo != null)
        {
            // SaleTerr is mapped to a translated region label: 0, 1, 2 and 3 each get their own
            // text, and any other value gives an empty label.
            if (fixedInfo.SaleTerr == 0)
            {
                // Territory 0 keeps the default model name "C3" set at the start of
                // initialisation.
                form_BasicInfo.EquipmentType = T("中国");
            }
            else if (fixedInfo.SaleTerr == 1)
            {
                form_BasicInfo.EquipmentType = T("美国");
            }
            else if (fixedInfo.SaleTerr == 2)
            {
                // Example: SaleTerr 2 sets EquipmentType to the translated label and MachineModel
                // to "C63", so both the model and type inputs change. Territories 0, 1 and 3
                // change only EquipmentType.
                form_BasicInfo.EquipmentType = T("欧洲");
                // Region 2 also replaces the model name set at the start of initialisation. That
                // earlier assignment must stay ahead of this block, or "C3" would overwrite it.
                form_BasicInfo.MachineModel = "C63";
            }
            else if (fixedInfo.SaleTerr == 3)
            {
                form_BasicInfo.EquipmentType = T("俄罗斯");
            }
            else
            {
                // An unmapped territory, such as 5, gives an empty string rather than null, so the
                // input shows blank. The model name stays "C3".
                form_BasicInfo.EquipmentType = string.Empty;
            }
        }
        // Frequency is always cleared, whatever the cached data holds.
        form_BasicInfo.Frequency = "";
        // The base initialisation runs only after all fields are filled.
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await Task.CompletedTask;
        }
    }

    private async void SaveConfig()
    {
    }

    /// <summary>
    /// Properties marked with [Inject] are filled from the service provider when the component is
    /// created, before OnInitializedAsync runs, so initialisation can call GroupSer and
    /// CommGroupSer directly.
    /// </summary>
    [Inject]
    private Toolbelt.Blazor.HotKeys2.HotKeys HotKeys { get; set; }

    [Inject]
    private WorkOrder.Services.AppService AppService { get; set; }

    [Inject]
    private WorkOrder.Services.ManualValidationService ValidationSer { get; set; }

    /// <summary>
    /// GroupSer supplies the device group list that initialisation reads, seeds when empty, and
    /// searches by GroupID to fill GroupName.
    /// </summary>
    [Inject]
    private WorkOrder.Services.GroupServices GroupSer { get; set; }

    [Inject]
    private WorkOrder.Services.SystemLogServices SysLogSer { get; set; }

    /// <summary>
    /// CommGroupSer supplies the comm-group list, seeds it when empty, and saves the entry whose
    /// IsCreateTask flag was changed from the permission level.
    /// </summary>
    [Inject]
    private WorkOrder.Services.CommGroupServices CommGroupSer { get; set; }

    [Inject]
    private WorkOrder.Services.PasswordServices PwdSer { get; set; }

    [Inject]
    private WorkOrder.Services.TemplateTaskMgtServices TemplateTaskMgtSer { get; set; }

    [Inject]
    private WorkOrder.Services.TaskMgtServices TaskMgtSer { get; set; }

    [Inject]
    private WorkOrder.Services.UserService UserSer { get; set; }

    [Inject]
    private WorkOrder.Services.AvaloniaFileService FileService { get; set; }

    [Inject]
    private Mxl.Blazor.IPopupService PopupService { get; set; }

    [Inject]
    private Mxl.Web.Services.IDispatchService<VMMsgData> DispatchService { get; set; }

    [Inject]
    private NavigationManager NavMan { get; set; }

    [Inject]
    private WorkOrder.Services.ISessionStorageService SessionStorageSer { get; set; }

    [Inject]
    private WorkOrder.Services.ILocalStorageService LocalStorageSer { get; set; }
}
