/*
 * Builds a grouped list of device titles for display from a VesselContents object, one headed
 * group per device category, and reports whether the multifunction devices all share one brand.
 * The constructor calls five populate methods in a fixed order. Each one sorts its input list in
 * place, maps every device to an item with a title, and puts in a single flagged placeholder when
 * the category is empty. It then appends the headed group to the shared collection. The groups
 * appear in the order of the constructor's calls, not the order in which the methods are declared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaFen.Localization;
using BelsaFen.Models;

namespace BelsaFen
{
    public class VesselContentsViewModel
    {
        /// <summary>
        /// Every group added here holds at least one item, because an empty category gets a
        /// placeholder instead of real devices.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VesselContentsViewModelList> GroupedDeviceListViewModelList { get; set; }

        /// <summary>
        /// Kept after construction only so DoesOnlyContainLowranceDevices can read the
        /// multifunction device list.
        /// </summary>
        VesselContents VesselContents { get; set; }

        public VesselContentsViewModel(VesselContents vesselContents)
        {
            GroupedDeviceListViewModelList = new System.Collections.ObjectModel.ObservableCollection<VesselContentsViewModelList>();

            VesselContents = vesselContents;

            // The order of these calls sets the order of the groups: MFD, N2K, sonar, radar, then
            // Wi-Fi.
            PopulateMFDList(vesselContents.MultiFunctionalDevices);
            PopulateN2KList(vesselContents.N2KDevices);
            PopulateSonarList(vesselContents.SonarDevices);
            PopulateRadarList(vesselContents.RadarDevices);
            PopulateWifiList(vesselContents.WifiDevices);
        }

        void PopulateMFDList(List<MultiFunctionalDevice> devices)
        {
            // List.Sort reorders the caller's list itself, so the lists inside VesselContents stay
            // sorted after construction.
            devices.Sort(delegate (MultiFunctionalDevice x, MultiFunctionalDevice y)
            {
                return string.Compare(x.Name, y.Name);
            });

            // An empty Name falls back to Model, so Name "" with Model "X" gives the title "X".
            // The sort above still used the empty Name, so that device comes first.
            var itemGroup = devices.Select(x => new VesselContentItemViewModel { Title = x.Name.Length > 0 ? x.Name : x.Model }).ToList();

            // The IsEmptyItemPlaceholder flag lets a view tell the "none found" text apart from a
            // real device.
            if (!itemGroup.Any())
            {
                itemGroup.Add(new VesselContentItemViewModel { Title = AppStrings.VesselConfigurationCheckNoMFDDevicesFound, IsEmptyItemPlaceholder = true });
            }

            VesselContentsViewModelList Result = new VesselContentsViewModelList() { Heading = AppStrings.VesselConfigurationCheckMFDDeviceListTitle };

            Result.AddRange(itemGroup);

            GroupedDeviceListViewModelList.Add(Result);

        }

        void PopulateN2KList(List<N2KDevice> devices)
        {
            // N2K devices are sorted and titled by ModelId alone, with no fallback.
            devices.Sort(delegate (N2KDevice x, N2KDevice y)
            {
                return string.Compare(x.ModelId, y.ModelId);
            });

            var itemGroup = devices.Select(x => new VesselContentItemViewModel { Title = x.ModelId }).ToList();

            if (!itemGroup.Any())
            {
                itemGroup.Add(new VesselContentItemViewModel { Title = AppStrings.VesselConfigurationCheckNoN2kDevicesFound, IsEmptyItemPlaceholder = true });
            }

            VesselContentsViewModelList Result = new VesselContentsViewModelList() { Heading = AppStrings.VesselConfigurationCheckN2KDeviceListTitle };

            Result.AddRange(itemGroup);

            GroupedDeviceListViewModelList.Add(Result);
        }

        void PopulateSonarList(List<SonarDevice> devices)
        {
            // Sonar devices are sorted and titled by UnitName.
            devices.Sort(delegate (SonarDevice x, SonarDevice y)
            {
                return string.Compare(x.UnitName, y.UnitName);
            });

            var itemGroup = devices.Select(x => new VesselContentItemViewModel { Title = x.UnitName }).ToList();

            if (!itemGroup.Any())
            {
                itemGroup.Add(new VesselContentItemViewModel { Title = AppStrings.VesselConfigurationCheckNoSonarDevicesFound, IsEmptyItemPlaceholder = true });
            }

            VesselContentsViewModelList Result = new VesselContentsViewModelList() { Heading = AppStrings.VesselConfigurationCheckSonarDeviceListTitle };

            Result.AddRange(itemGroup);

            GroupedDeviceListViewModelList.Add(Result);
        }

        void PopulateWifiList(List<WiFiDevice> devices)
        {
            // Wi-Fi devices are sorted and titled by ID.
            devices.Sort(delegate (WiFiDevice x, WiFiDevice y)
            {
                return string.Compare(x.ID, y.ID);
            });

            var itemGroup = devices.Select(x => new VesselContentItemViewModel { Title = x.ID }).ToList();

            if (!itemGroup.Any())
            {
                itemGroup.Add(new VesselContentItemViewModel { Title = AppStrings.VesselConfigurationCheckNoWifiDevicesFound, IsEmptyItemPlaceholder = true });
            }

            VesselContentsViewModelList Result = new VesselContentsViewModelList() { Heading = AppStrings.VesselConfigurationCheckWifiDeviceListTitle };

            Result.AddRange(itemGroup);

            GroupedDeviceListViewModelList.Add(Result);
        }

        void PopulateRadarList(List<RadarDevice> devices)
        {
            // Radar devices are sorted and titled by Name, without the Model fallback that the MFD
            // list uses.
            devices.Sort(delegate (RadarDevice x, RadarDevice y)
            {
                return string.Compare(x.Name, y.Name);
            });

            var itemGroup = devices.Select(x => new VesselContentItemViewModel { Title = x.Name }).ToList();

            if (!itemGroup.Any())
            {
                itemGroup.Add(new VesselContentItemViewModel { Title = AppStrings.VesselConfigurationCheckNoRadarDevicesFound, IsEmptyItemPlaceholder = true });
            }

            VesselContentsViewModelList Result = new VesselContentsViewModelList() { Heading = AppStrings.VesselConfigurationCheckRadarDeviceListTitle };

            Result.AddRange(itemGroup);

            GroupedDeviceListViewModelList.Add(Result);
        }

        public bool DoesOnlyContainLowranceDevices()
        {
            try
            {
                var brandGroups = VesselContents.MultiFunctionalDevices.GroupBy(x => x.Brand);

                // Two or more distinct Brand values among the MFDs means the vessel is mixed.
                if (brandGroups.Count() > 1)
                {
                    return false;
                }

                // With no MFDs there are no groups, so First throws and the catch returns false.
                // Two devices both branded "Lowrance" form one group, and the method returns true.
                var first = brandGroups.First().First();
                // This is an exact, case-sensitive ordinal match, so "lowrance" does not count.
                if (first.Brand == "Lowrance")
                {
                    return true;
                }
            }
            catch { return false; }
            // Reached when there is exactly one brand but it is not "Lowrance".
            return false;
        }
    }
}
