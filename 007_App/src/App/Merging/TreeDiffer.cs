using System;
using System.Collections.Generic;

namespace App.Merging
{
    /// <summary>
    /// Both comparisons sort every source parameter into Same, Modified or Removed, then count
    /// target parameters that the source lacks as Added.
    /// </summary>
    static class TreeDiffer
    {
        ///<summary>Compare two configurations for synchronization</summary>
        ///<param name="source">The source configuration</param>
        ///<param name="target">The target configuration</param>
        ///<param name="baseline">The baseline configuration</param>
        ///<param name="strict">Lookup option passed to the parameter search</param>
        ///<returns>Synchronization result</returns>
        public static DiffResult Compare(DeviceContext source, DeviceContext target, DeviceContext baseline, bool strict = true)
        {
            // Baseline is not checked here, yet FindParameter is called on it for every source
            // parameter. It must therefore be non-null unless the source has no parameters.
            if (source == null || target == null) throw new ArgumentNullException();

            int sameCount = 0;
            int modifiedCount = 0;
            int removedCount = 0;
            int addedCount = 0;
            List<DiffEntry> entries = new List<DiffEntry>();

            //Check source parameters against target
            foreach (Parameter sourceParameter in source.Parameters)
            {
                Parameter targetParameter = target.FindParameter(sourceParameter.Name, strict);
                Parameter baselineParameter = baseline.FindParameter(sourceParameter.Name, strict);

                if (targetParameter != null) //Source parameter exists in target
                {
                    // Only a result of exactly 0 counts as equal; any other value is Modified. A
                    // ParameterLink with no wrapped parameter returns int.MinValue, so it always
                    // lands here as Modified.
                    if (sourceParameter.CompareWith(targetParameter) == 0) //Parameters are equal
                    {
                        entries.Add(new DiffEntry(sourceParameter, targetParameter, baselineParameter, DiffEntry.DiffKind.Same));
                        sameCount++;
                    }
                    else //Parameters are different
                    {
                        entries.Add(new DiffEntry(sourceParameter, targetParameter, baselineParameter, DiffEntry.DiffKind.Modified));
                        modifiedCount++;
                    }
                }
                else if (sourceParameter.GetKind() != "link")
                {
                    // A source parameter of kind "link" that is missing from the target is neither
                    // listed nor counted. The four counts can then add up to less than the number
                    // of source parameters.
                    entries.Add(new DiffEntry(sourceParameter, null, baselineParameter, DiffEntry.DiffKind.Removed)); //Excess parameter
                    removedCount++;
                }
            }

            //Check target for new parameters
            foreach (Parameter parameter in target.Parameters)
            {
                // Target parameters that the source has were already handled in the first pass.
                // Only the ones the source lacks are added here, with no source and no baseline
                // entry.
                if (source.FindParameter(parameter.Name, strict) == null)
                {
                    entries.Add(new DiffEntry(null, parameter, null, DiffEntry.DiffKind.Added)); //New parameter
                    addedCount++;
                }
            }

            // Example: 5 source parameters, 3 found in the target with 2 equal, and 1 of the 2
            // missing ones a link, give Same 2, Modified 1, Removed 1. Entries always holds one
            // item per counted parameter.
            return new DiffResult(source, target, baseline, sameCount, modifiedCount, removedCount, addedCount, entries);
        }

        ///<summary>Compare the pen and sync engine parameters of two configurations for synchronization</summary>
        ///<param name="source">The source configuration</param>
        ///<param name="target">The target configuration</param>
        ///<param name="baseline">The baseline configuration</param>
        ///<param name="strict">Lookup option passed to the parameter search</param>
        ///<returns>Synchronization result</returns>
        public static DiffResult CompareFiltered(DeviceContext source, DeviceContext target, DeviceContext baseline, bool strict = true)
        {
            if (source == null || target == null) throw new ArgumentNullException();

            int sameCount = 0;
            int modifiedCount = 0;
            int removedCount = 0;
            int addedCount = 0;
            List<DiffEntry> entries = new List<DiffEntry>();

            //Check source parameters against target
            foreach (Parameter sourceParameter in source.Parameters)
            {
                // Group names are matched exactly and case-sensitively. Parameters of any other
                // group are skipped entirely, links included.
                if (sourceParameter.GetGroup() == "Pen" || sourceParameter.GetGroup() == "Sync Engine")
                {
                    Parameter targetParameter = target.FindParameter(sourceParameter.Name, strict);
                    Parameter baselineParameter = baseline.FindParameter(sourceParameter.Name, strict);

                    if (targetParameter != null) //Source parameter exists in target
                    {
                        if (sourceParameter.CompareWith(targetParameter) == 0) //Parameters are equal
                        {
                            entries.Add(new DiffEntry(sourceParameter, targetParameter, baselineParameter, DiffEntry.DiffKind.Same));
                            sameCount++;
                        }
                        else //Parameters are different
                        {
                            entries.Add(new DiffEntry(sourceParameter, targetParameter, baselineParameter, DiffEntry.DiffKind.Modified));
                            modifiedCount++;
                        }
                    }
                    else if (sourceParameter.GetKind() != "link")
                    {
                        entries.Add(new DiffEntry(sourceParameter, null, baselineParameter, DiffEntry.DiffKind.Removed)); //Excess parameter
                        removedCount++;
                    }
                }
            }

            //Check target for new parameters
            foreach (Parameter parameter in target.Parameters)
            {
                // Only target parameters of the Pen and Sync Engine groups that are missing in
                // the source are reported as Added.
                if ((parameter.GetGroup() == "Pen" || parameter.GetGroup() == "Sync Engine") && source.FindParameter(parameter.Name, strict) == null)
                {
                    entries.Add(new DiffEntry(null, parameter, null, DiffEntry.DiffKind.Added)); //New parameter
                    addedCount++;
                }
            }

            return new DiffResult(source, target, baseline, sameCount, modifiedCount, removedCount, addedCount, entries);
        }

        ///<summary>Result of synchronization</summary>
        public class DiffResult
        {
            /// <summary>
            /// Values are set once in the constructor. The protected setters let only subclasses
            /// change them.
            /// </summary>
            public DeviceContext Source { get { return source; } protected set { source = value; } }
            private DeviceContext source; //Source configuration

            public DeviceContext Target { get { return target; } protected set { target = value; } }
            private DeviceContext target; //Target configuration

            public DeviceContext Baseline { get { return baseline; } protected set { baseline = value; } }
            private DeviceContext baseline; //Baseline configuration

            public List<DiffEntry> Entries { get { return entries; } protected set { entries = value; } }
            private List<DiffEntry> entries; //Composition of synchronization

            public int SameCount { get { return sameCount; } protected set { sameCount = value; } }
            private int sameCount; //Number of matching parameters

            public int ModifiedCount { get { return modifiedCount; } protected set { modifiedCount = value; } }
            private int modifiedCount; //Number of mismatching parameters

            public int RemovedCount { get { return removedCount; } protected set { removedCount = value; } }
            private int removedCount; //Number of excess parameters

            public int AddedCount { get { return addedCount; } protected set { addedCount = value; } }
            private int addedCount; //Number of new parameters

            ///<summary>Result of synchronization</summary>
            public DiffResult(DeviceContext source, DeviceContext target, DeviceContext baseline, int sameCount, int modifiedCount, int removedCount, int addedCount, List<DiffEntry> entries)
            {
                this.Source = source;//Source configuration
                this.Target = target;//Target configuration
                this.Baseline = baseline;//Baseline configuration

                this.SameCount = sameCount;//Number of matching parameters
                this.ModifiedCount = modifiedCount;//Number of mismatching parameters
                this.RemovedCount = removedCount;//Number of excess parameters
                this.AddedCount = addedCount;//Number of new parameters

                // The caller's list is stored as given, so later changes to that list show up in
                // Entries.
                this.Entries = entries;//Composition of synchronization
            }
        }
    }
}
