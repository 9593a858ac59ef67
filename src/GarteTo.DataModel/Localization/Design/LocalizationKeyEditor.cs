/*
 * Supplies a property-grid editor for localization key strings. GetEditStyle asks for a modal
 * dialog whenever an instance is being edited. EditValue then opens LocalizationKeyEditorForm
 * preloaded with the current key, and returns the form's key only when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using GarteTo.DataModel.MsSql;
using GarteTo.DataModel.Localization;
using GarteTo.DataModel.Localization.Design;

namespace GarteTo.DataModel.Localization.Design
{
    [ExcludeDocumentation]
    public class LocalizationKeyEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object returnValue = value;

            // Without a context, an instance, a provider or the editor service, no dialog is shown
            // and the incoming value is returned unchanged.
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                
                if (service != null)
                {
                    using (LocalizationKeyEditorForm form = new LocalizationKeyEditorForm())
                    {
                        // The cast needs value to be a string or null; a value of any other type
                        // throws InvalidCastException here.
                        form.Key = (string)value;
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            returnValue = form.Key;
                        }
                    }
                }
            }
             
            return returnValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            
            return base.GetEditStyle(context);
        }
    }

}
