/*
 * Finishes a newly added DAQ item in the project. If the first file of the item has the ".mxb"
 * extension, code is generated for it under the item's name. References are then added to the
 * containing project, and a DAQ component file is made dependent upon its task file. Before
 * generation, RunStarted prefers creation info stored in a global dictionary for this wizard
 * instance over the base start-up.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using EnvDTE;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using NationalInstruments.MeasurementStudio.WizardFramework;
    using System;
    using System.IO;

    public class DaqComponentAddItemWizard : DaqWizard
    {
        protected override string Action =>
            Resources.AddItemWizardAction;

        internal override DaqWizardType DaqWizardType =>
            DaqWizardType.AddItem;

        public override void ProjectItemFinishedGenerating(ProjectItem item)
        {
            try
            {
                ParameterCheck.ValidateNotNull<ProjectItem>(item, "item");
                base.ProjectItemFinishedGenerating(item);
                // FileInfo.Extension includes the dot, and the comparison below is case-sensitive,
                // so a file ending in ".MXB" skips code generation.
                FileInfo info = new FileInfo(item.get_FileNames(0));
                if (info.Extension == ".mxb")
                {
                    WizardUtility.GenerateMxbCode(item.ContainingProject, item.Name);
                }
                DaqWizard.AddReferences(item.ContainingProject);
                if ((item != null) && WizardUtility.IsDaqComponentFile(item))
                {
                    WizardUtility.MakeDaqComponentFileDependentUponMxb(item);
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex);
                WizardUtility.CancelWizard();
            }
        }

        /// <summary>
        /// When stored info exists, the base RunStarted is skipped entirely, and the task contents
        /// come from that info instead.
        /// </summary>
        protected override void RunStarted()
        {
            if (WizardUtility.IsComponentWizardInfoInGlobalDictionary(this))
            {
                MxbCreationInfo componentWizardInfoFromGlobalDictionary = WizardUtility.GetComponentWizardInfoFromGlobalDictionary(this);
                // The entry is removed before it is applied, so a later run of this wizard cannot
                // pick up the same info again.
                WizardUtility.RemoveComponentWizardInfoFromGlobalDictionary(this);
                base.SetMxbContents(componentWizardInfoFromGlobalDictionary);
            }
            else
            {
                base.RunStarted();
            }
        }
    }
}
