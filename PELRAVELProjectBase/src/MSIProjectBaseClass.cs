using System;
using System.Linq;
using System.Windows.Forms;

namespace PELRAVELProjectBase
{
/// <summary>
/// Abstract base for a plug-in hosted by GalmeVia; each abstract member must be implemented, while
/// the events default to doing nothing.
/// </summary>
public abstract class PELRAVELProjectBaseClass
{
    #region Delegates that need to be overwritten in START UP

    //WriteValueToGalmeVia is needed just to determine the method but is overwritten by the StartUp below.
    //If you don't start GalmeVia by this StartUp (and the events it describes) GalmeVia won't be able to do things 
    //with the plugin project.
    public virtual event WriteValueToGalmeVia WriteValueToGalmeViaEvent
    {
        // Empty accessors discard any handler, so a subclass that does not override this event
        // never lets the project write values back.
        add { }
        remove { }
    }

    #endregion

    #region Delegates that can be overwritten to get functionality from GalmeVia

    /// <summary>
    /// With these empty accessors the handler is dropped, so item property queries reach nothing
    /// unless overridden.
    /// </summary>
    public virtual event GetItemProperties GetItemPropertiesEvent //If you don't overwrite that, the project has no support.
    {
        add { }
        remove { }
    }

    public virtual event SendGeneralProject SendGeneralProjectEvent 
    {
        add { }
        remove { }
    }
    
        /// <summary>
        /// Same pattern: the handler is discarded unless a subclass overrides the event and stores
        /// it.
        /// </summary>
        public virtual event DoReadValues DoReadValuesEvent
        {
            add { }
            remove { }
        }
    #endregion

    #region Delegate description

    //Delegate decleration
    public delegate bool WriteValueToGalmeVia(uint uiPid, object NewValue, int nBatchNo);

    //READ FROM PROJECT
    #region Delegate and event items which gets values from GalmeVia related to read

    public delegate object GetItemProperties(uint uiPid, string ItemID);
    public delegate object SendGeneralProject(object Parameter);

    #endregion

    public delegate void DoReadValues(int nBatchNo);
    #endregion    
    //GalmeVia start up (called directly from GalmeVia) (Needed!!)
    public abstract void Startup(string GalmeViaPath);

    //GalmeVia shut down (called directly from GalmeVia) (Needed!!)
    public abstract void Shutdown();

    /// <summary>
    /// Returned as object, so the subclass and the caller must agree on the concrete type.
    /// </summary>
    public abstract object GetBatchPids();

    public abstract bool SetBatchItems(object Items);

    /// <summary>
    /// nBatchNo ties the incoming values to the batch number used by DoReadValues and
    /// WriteValueToGalmeVia.
    /// </summary>
    public abstract void NewItemValues(object value, int nBatchNo);

    
    //Make available for displaying the name of the project
    public abstract string GetProjectName();
    //Make available for displaying the current version of the project (if project writers write something to that meaning)
    public abstract string GetProjectVersion();

    //Make available for project version control
    public abstract double GetClassVersion();

    //Sending server to project. (that means a server for converting from GalmeVia and to the drivers.) (Needed!!)
    public abstract bool SetServerInProject(object server);

    /// <summary>
    /// The two arrays arrive empty and must be filled pairwise: each ItemNoForClickevent entry
    /// identifies the NewItemMenuText entry at the same index.
    /// </summary>
    public abstract bool GetProjectMenuItems(ref string NewMenuText, 
                                             ref string[] NewItemMenuText, ref int[] ItemNoForClickevent);
    // Data in from GalmeVia:
    //NewMenuText:              The text that would be displayed at the upper menu row on GalmeVia main form
    //NewItemMenuText:          Just an empty string array (no size) situated in GalmeVia which will be filled with menu items. (Needed!!)
    //ItemNoForClickevent:      Just an empty integer array (no size) situated in GalmeVia to identify what item was clicked
    //
    // Data out from project:
    //NewMenuText:              See above.
    //NewItemMenuText:          String array containing the name of the menu project items 
    //ItemNoForClickevent:      Identifiers for the menu items. This number will then be sent back to MenuItemSelected below if user clicks that item.
    public abstract bool MenuItemSelected(string MenuItemText, int MenuItemNo, object Option);

    /// <summary>
    /// mainfrm is the host's main form, passed in for the project's startup form.
    /// </summary>
    public abstract bool ProjectStartupForm(Form mainfrm);

    public abstract object GeneralProjectFunction(object Parameter);
}
}
