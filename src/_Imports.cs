/*
 * Global usings make the messaging, navigation, component and MudBlazor namespaces available to
 * every file of the project; the empty class below carries no behaviour.
 */
global using System.Threading.Tasks;
global using CommunityToolkit.Mvvm.Messaging;
global using IxlaLix.ExceptionHandling;
global using IxlaLix.Navigation;
global using Jalnovik.IxlaLix.Core;
global using System.Diagnostics.CodeAnalysis;
global using Microsoft.AspNetCore.Components;
global using Microsoft.AspNetCore.Components.Authorization;
global using Microsoft.AspNetCore.Components.Web;
global using MudBlazor;
global using CommunityToolkit;

namespace Jalnovik.IxlaLix.Core;

public class _Imports {
    protected void Execute() { }
}
