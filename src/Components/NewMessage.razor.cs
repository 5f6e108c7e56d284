/*
 * Keeps a modal's open and busy flags and, on confirm, sends the typed text to the project service
 * as a system message.
 */
using AntDesign;
using DortaLia.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace DortaLia.Components;
public partial class NewMessage : ComponentBase
{
    [Inject]IProjectService projectService { get; set; }
    private string messageText;
    private bool _visible;
    private bool _loading;


    private void ShowModal()
    {
        _visible = true;
    }


    private async Task HandleOk(MouseEventArgs e)
    {
        _loading = true;

        await projectService.AddSystemMessage(messageText);
       
        // Reached only after the awaited call returns, so the text stays in place while the
        // request is pending.
        messageText = "";
        _visible = false;
        _loading = false;
    }

    private void HandleCancel(MouseEventArgs e)
    {
        _visible = false;
    }
   
}
