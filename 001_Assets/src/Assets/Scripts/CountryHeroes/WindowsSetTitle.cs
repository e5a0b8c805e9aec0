/*
 * Renames the native window whose title equals the product name, using the Win32 FindWindow and
 * SetWindowTextW functions.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class WindowsSetTitle {
    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    public static extern bool SetWindowTextW(IntPtr hwnd, string lpString);

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(System.String className, System.String windowName);
    
    public static void SetWindowTitle(string title) {
        SetWindowTextW(FindWindow(null, Application.productName), title);
    }
}
