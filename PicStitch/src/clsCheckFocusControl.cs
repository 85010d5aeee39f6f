/*
 * Reports whether a control with a given name holds focus inside a container. It follows the
 * ActiveControl chain downward and compares names without regard to case.
 */
using System;
using System.Windows.Forms;

namespace PicStitch
{
    public class clsCheckFocusControl
    {
        //檢查傳入的控制項是否具有指定的名稱與其焦點？
        public static bool IsFocused(Control control, string control_name)
        {
            ContainerControl control_container = control as ContainerControl;
            // A control that is not a ContainerControl has no ActiveControl chain to follow, so it
            // gives false.
            if (control_container != null)
            {
                string control_container_name = control_container.Name;
                //先檢查第一層
                if (String.Compare(control_container_name, control_name, true) != 0)
                {
                    // Each pass moves one level down to the active child. The loop ends when that
                    // child is not a ContainerControl, because the cast then yields null, or when
                    // it has no active control.
                    while (control_container != null && control_container.ActiveControl != null)
                    {
                        control = control_container.ActiveControl;
                        control_container_name = control.Name;
                        //名稱相符即具有焦點,否則往下一層容器控制項查詢
                        if (String.Compare(control_container_name, control_name, true) == 0)
                            return true;
                        else
                            control_container = control as ContainerControl;
                    }
                }
            }
            return false;
        }
    }//public class clsCheckFocusControl
}
