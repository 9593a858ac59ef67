/*
 * Supplies the modal property-grid editor for a localization binding collection. EditValue opens a
 * LocalizationBindingCollectionEditorForm through the Windows Forms editor service. If the dialog
 * is confirmed, it returns the form's collection in place of the old value and raises a
 * component-changed notification. The section last chosen in the dialog is kept in a static field
 * and passed to the next dialog, so it carries over between edits. GetEditStyle reports Modal
 * whenever there is an instance to edit.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using GarteTo.DataModel.Localization;
using Button=System.Windows.Forms.Button;

namespace GarteTo.DataModel.Localization.Design
{
    internal class LocalizationBindingCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Shared by every use of this editor in the process; starts empty and changes only when a
        /// dialog closes with OK.
        /// </summary>
        private static string CurrentSection="";

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object newArrayList = value;

            // Without a context, instance, provider or editor service, the incoming value is
            // returned unchanged.
            if (context != null && context.Instance != null && provider != null)
            {
                IWindowsFormsEditorService editorService =
                    (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (editorService != null)
                {
                    
                    if (((LocalizationBindCollection)value).Provider.LocalizationFile != null)
                    {
                        using (LocalizationBindingCollectionEditorForm form 
                            = new LocalizationBindingCollectionEditorForm((LocalizationBindCollection)value, context.Instance))
                        {
                            form.CurrentSection = CurrentSection;
                            if (editorService.ShowDialog(form) == DialogResult.OK)
                            {
                                newArrayList = form.Collection;
                                CurrentSection = form.CurrentSection;
                                context.OnComponentChanged();
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Localization file is not set", "Localization bingings editor",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return newArrayList;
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
