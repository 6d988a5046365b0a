/*
 * Contract for any type that supplies a list of VMMenu entries.
 */
using WorkOrder.Model;
using System.Collections.Generic;

namespace WorkOrder.Model.Abstract
{
    public interface IMenu
    {
        List<VMMenu> GetLeftMenu();

    }
}
