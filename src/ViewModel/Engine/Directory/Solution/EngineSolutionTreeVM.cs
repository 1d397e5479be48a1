/*
 * Builds a tree of one solution and its items for a tree widget, reading both from the directory
 * feature's repositories. Setting SolutionGuid looks up the solution. Setting Solution raises a
 * change on Data and calls UpdateVM, which pushes updates and fires OnChange. Data loads the
 * solution's items ordered by Sequence and puts the solution first as the root. It then maps each
 * record to a tree item carrying an icon and the CSS classes that mark which actions are allowed.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Enums;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.ViewModel;
using ElviLor.Web.Helpers;
using ElviLor.Web.Models.Solution;
using ElviLor.Web.ViewModel.Base.Tree;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution
{
    public class EngineSolutionTreeVM : TreeVM<EngineSolutionEditVM>
    {
        // general properties

        public event Action OnChange = () => { };


        // general methods

        public EngineSolutionTreeVM()
        {
            // The placeholders read itemClasses, iconCssClass and text from each tree item, which
            // the mapping in Data fills in.
            this.TreeOptions.Template = "<span class='#= item.itemClasses #'><i class='#= item.iconCssClass #'/> <span class='item-text'>#: item.text #</span></span>";
        }



        // properties

        public override IEnumerable<Observable> Data
        {
            get
            {
                if (Solution != null)
                {
                    var solutionItems = GetSolutionItemRepository().Where(i => i.SolutionGuid == Solution.Guid).OrderBy(i => i.Sequence);
                    // Items with no parent are given the solution's Guid as parent, so they attach
                    // under the root node instead of having no parent.
                    solutionItems.Where(x => x.ParentGuid == null).Each(x => x.ParentGuid = Solution.Guid);


                    var records = solutionItems.ToList<IEntity>();
                    // The solution is placed at index 0 so that it sits in the record list next to
                    // its items and serves as the root passed to LoadTree.
                    records.Insert(0, Solution);


                    return LoadTree<SolutionItemModel>(Solution, records, (entity, item) =>
                    {
                        if (entity is ISolution o)
                        {
                            item.Text = o.Name;
                            item.IconCssClass = "fa fa-sitemap";
                            item.SolutionItemGuid = o.Guid;
                            // The root node may take children and be opened, but it gets no delete
                            // class.
                            item.ItemClasses = $"{item.ItemClasses} can-add-child can-open";
                        }
                        else if (entity is ISolutionItem it)
                        {
                            item.SolutionItemGuid = it.Guid;
                            item.ParentSolutionItemGuid = it.ParentGuid;
                            item.ComponentGuid = it.ComponentGuid;
                            item.Sequence = it.Sequence;
                            item.ItemType = it.ItemType;
                            item.Text = it.Name;

                            // Files may be deleted and opened, and modules may be deleted and take
                            // children. Any other item type keeps only the base classes and gets
                            // no icon.
                            switch (it.ItemType)
                            {
                                case SolutionItemType.File:
                                    {
                                        item.IconCssClass = "fa fa-file-o";
                                        item.ItemClasses = $"{item.ItemClasses} can-delete can-open";
                                    } break;

                                case SolutionItemType.Module:
                                    {
                                        item.IconCssClass = "fa fa-folder-open-o";
                                        item.ItemClasses = $"{item.ItemClasses} can-delete can-add-child";
                                    }
                                    break;
                            }
                        }
                    });
                }

                // Reached only when Solution is null, so the tree is empty.
                return new List<Models.TreeItem>();
            }
        }

        public GuidString SolutionGuid
        {
            get => base.Get<GuidString>();
            set
            {
                base.Set(value);

                // An empty Guid leaves the previous Solution in place, but UpdateVM still runs.
                if (value != GuidString.Empty)
                {
                    // If no solution matches, FirstOrDefault yields null and Data becomes empty.
                    // Assigning here runs the Solution setter, which calls UpdateVM, so UpdateVM
                    // then runs a second time below.
                    Solution = GetSolutionRepository().FirstOrDefault(i => i.Guid == value);
                }

                UpdateVM();
            }
        }

        public ISolution Solution
        {
            get => base.Get<ISolution>();
            set
            {
                base.Set(value);

                // UpdateVM also raises Changed for Data, so each assignment reports the change
                // twice.
                Changed(() => Data);
                UpdateVM();
            }
        }



        // methods

        public void UpdateVM()
        {
            Changed(() => Data);
            PushUpdates();

            OnChange?.Invoke();
        }



        private ISolutionItemRepository GetSolutionItemRepository()
        {
            // The manager and feature are resolved again on every call; neither repository getter
            // caches its result.
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionItemRepository;
        }
        private ISolutionRepository GetSolutionRepository()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
        }



        /// <summary>
        /// ParentRecord, UpdateRecord and RemoveRecord do nothing, and only AddRecord refreshes the
        /// tree.
        /// </summary>
        public override void ParentRecord(EngineSolutionEditVM record)
        {
        }
        public override void AddRecord(EngineSolutionEditVM record)
        {
            UpdateVM();
        }

        public override void UpdateRecord(EngineSolutionEditVM record)
        {
        }

        public override void RemoveRecord(GuidString guid)
        {
        }
    }
}
