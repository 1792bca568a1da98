// Stand-in for the sticky-headers library's Java classes (org/ixretix/stickyheaders): sections with optional header and footer mapped to adapter positions.
using System.Runtime.CompilerServices;

namespace Java.Interop
{
    internal static partial class JavaClass
    {
        const string Sectioning = "org/ixretix/stickyheaders/SectioningAdapter";
        const string Holders = "Lorg/ixretix/stickyheaders/SectioningAdapter$";
        const int TypeHeader = 0, TypeItem = 2, TypeFooter = 3;

        sealed class Section
        {
            public int Position, Items, Length;
            public bool HasHeader, HasFooter;
        }

        sealed class Holder
        {
            public int Section, Items, PositionInSection, BaseType, UserType;
        }

        static readonly ConditionalWeakTable<object, List<Section>> sectionIndexes = new ConditionalWeakTable<object, List<Section>>();
        static readonly ConditionalWeakTable<object, Holder> holders = new ConditionalWeakTable<object, Holder>();

        /// <summary>
        /// Adapter positions run section by section: the header (if the section has one), the
        /// items, then the footer (if it has one). A view type is the user type shifted left by
        /// 8 bits over the base type (header, item or footer). The sections are counted again
        /// when the item count is asked for and on each section notification.
        /// </summary>
        static void DefineStickyHeaders()
        {
            Define(Sectioning, "getNumberOfSections.()I", (self, a) => 0);
            Define(Sectioning, "getNumberOfItemsInSection.(I)I", (self, a) => 0);
            Define(Sectioning, "doesSectionHaveHeader.(I)Z", (self, a) => false);
            Define(Sectioning, "doesSectionHaveFooter.(I)Z", (self, a) => false);
            Define(Sectioning, "getSectionHeaderUserType.(I)I", (self, a) => 0);
            Define(Sectioning, "getSectionFooterUserType.(I)I", (self, a) => 0);
            Define(Sectioning, "getSectionItemUserType.(II)I", (self, a) => 0);
            foreach (var kind in new[] { "Header", "Item", "Footer" })
                Define(Sectioning, $"onCreate{kind}ViewHolder.(Landroid/view/ViewGroup;I){Holders}{kind}ViewHolder;", (self, a) => null);
            Define(Sectioning, $"onBindHeaderViewHolder.({Holders}HeaderViewHolder;II)V", (self, a) => null);
            Define(Sectioning, $"onBindItemViewHolder.({Holders}ItemViewHolder;III)V", (self, a) => null);
            Define(Sectioning, $"onBindFooterViewHolder.({Holders}FooterViewHolder;II)V", (self, a) => null);

            Define(Sectioning, "getItemCount.()I", (self, a) => Rebuild(self).Sum(s => s.Length));
            Define(Sectioning, "getItemViewType.(I)I", (self, a) => ViewType(self, Locate(self, (int)a[0])));
            Define(Sectioning, "onCreateViewHolder.(Landroid/view/ViewGroup;I)Landroidx/recyclerview/widget/RecyclerView$ViewHolder;", (self, a) =>
            {
                int viewType = (int)a[1], baseType = viewType & 0xFF, userType = viewType >> 8;
                var kind = baseType == TypeHeader ? "Header" : baseType == TypeItem ? "Item" : "Footer";
                var holder = Call(self, $"onCreate{kind}ViewHolder", $"(Landroid/view/ViewGroup;I){Holders}{kind}ViewHolder;", a[0], userType);
                holders.AddOrUpdate(holder, new Holder { BaseType = baseType, UserType = userType });
                return holder;
            });
            Define(Sectioning, "onBindViewHolder.(Landroidx/recyclerview/widget/RecyclerView$ViewHolder;I)V", (self, a) =>
            {
                var at = Locate(self, (int)a[1]);
                var userType = ViewType(self, at) >> 8;
                holders.AddOrUpdate(a[0], new Holder { Section = at.Section, Items = Sections(self)[at.Section].Items, PositionInSection = at.Item, BaseType = at.BaseType, UserType = userType });
                if (at.BaseType == TypeHeader)
                    Call(self, "onBindHeaderViewHolder", $"({Holders}HeaderViewHolder;II)V", a[0], at.Section, userType);
                else if (at.BaseType == TypeItem)
                    Call(self, "onBindItemViewHolder", $"({Holders}ItemViewHolder;III)V", a[0], at.Section, at.Item, userType);
                else
                    Call(self, "onBindFooterViewHolder", $"({Holders}FooterViewHolder;II)V", a[0], at.Section, userType);
                return null;
            });

            Define(Sectioning, "getAdapterPositionForSectionHeader.(I)I", (self, a) => Sections(self)[(int)a[0]] is var s && s.HasHeader ? s.Position : -1);
            Define(Sectioning, "getAdapterPositionForSectionFooter.(I)I", (self, a) => Sections(self)[(int)a[0]] is var s && s.HasFooter ? s.Position + s.Length - 1 : -1);
            Define(Sectioning, "getAdapterPositionForSectionItem.(II)I", (self, a) => ItemPosition(self, (int)a[0], (int)a[1]));
            Define(Sectioning, "getSectionForAdapterPosition.(I)I", (self, a) => Locate(self, (int)a[0]).Section);
            Define(Sectioning, "getPositionOfItemInSection.(II)I", (self, a) => (int)a[1] - ItemPosition(self, (int)a[0], 0));
            Define(Sectioning, "getItemViewBaseType.(I)I", (self, a) => Locate(self, (int)a[0]).BaseType);
            Define(Sectioning, "getItemViewUserType.(I)I", (self, a) => ViewType(self, Locate(self, (int)a[0])) >> 8);
            Define(Sectioning, "unmaskBaseViewType.(I)I", (self, a) => (int)a[0] & 0xFF);
            Define(Sectioning, "unmaskUserViewType.(I)I", (self, a) => (int)a[0] >> 8);

            Define(Sectioning, "notifyAllSectionsDataSetChanged.()V", (self, a) =>
            {
                Rebuild(self);
                return Call(self, "notifyDataSetChanged", "()V");
            });
            Define(Sectioning, "notifySectionDataSetChanged.(I)V", (self, a) =>
            {
                var old = Sections(self)[(int)a[0]];
                var now = Rebuild(self)[(int)a[0]];
                if (old.Length == now.Length)
                    return Notify(self, "notifyItemRangeChanged", now.Position, now.Length);
                Notify(self, "notifyItemRangeRemoved", old.Position, old.Length);
                return Notify(self, "notifyItemRangeInserted", now.Position, now.Length);
            });
            Define(Sectioning, "notifySectionInserted.(I)V", (self, a) => Rebuild(self)[(int)a[0]] is var s ? Notify(self, "notifyItemRangeInserted", s.Position, s.Length) : null);
            Define(Sectioning, "notifySectionRemoved.(I)V", (self, a) => Sections(self)[(int)a[0]] is var s && Rebuild(self) != null ? Notify(self, "notifyItemRangeRemoved", s.Position, s.Length) : null);
            Define(Sectioning, "notifySectionItemChanged.(II)V", (self, a) => Notify(self, "notifyItemChanged", ItemPosition(self, (int)a[0], (int)a[1])));
            Define(Sectioning, "notifySectionItemInserted.(II)V", (self, a) => Rebuild(self) != null ? Notify(self, "notifyItemInserted", ItemPosition(self, (int)a[0], (int)a[1])) : null);
            Define(Sectioning, "notifySectionItemRangeInserted.(III)V", (self, a) => Rebuild(self) != null ? Notify(self, "notifyItemRangeInserted", ItemPosition(self, (int)a[0], (int)a[1]), (int)a[2]) : null);
            Define(Sectioning, "notifySectionItemRemoved.(II)V", (self, a) => ItemPosition(self, (int)a[0], (int)a[1]) is var p && Rebuild(self) != null ? Notify(self, "notifyItemRemoved", p) : null);
            Define(Sectioning, "notifySectionItemRangeRemoved.(III)V", (self, a) => ItemPosition(self, (int)a[0], (int)a[1]) is var p && Rebuild(self) != null ? Notify(self, "notifyItemRangeRemoved", p, (int)a[2]) : null);
            Define(Sectioning, "notifySectionFooterChanged.(I)V", (self, a) => Sections(self)[(int)a[0]] is var s ? Notify(self, "notifyItemChanged", s.Position + s.Length - 1) : null);
            Define(Sectioning, "notifySectionFooterInserted.(I)V", (self, a) => Rebuild(self)[(int)a[0]] is var s ? Notify(self, "notifyItemInserted", s.Position + s.Length - 1) : null);
            Define(Sectioning, "notifySectionFooterRemoved.(I)V", (self, a) => Sections(self)[(int)a[0]] is var s && Rebuild(self) != null ? Notify(self, "notifyItemRemoved", s.Position + s.Length - 1) : null);

            Define(Sectioning + "$ViewHolder", "getSection.()I", (self, a) => State(self).Section);
            Define(Sectioning + "$ViewHolder", "getNumberOfItemsInSection.()I", (self, a) => State(self).Items);
            Define(Sectioning + "$ViewHolder", "getItemViewBaseType.()I", (self, a) => State(self).BaseType);
            Define(Sectioning + "$ViewHolder", "getItemViewUserType.()I", (self, a) => State(self).UserType);
            Define(Sectioning + "$ViewHolder", "isHeader.()Z", (self, a) => State(self).BaseType == TypeHeader);
            Define(Sectioning + "$ViewHolder", "isFooter.()Z", (self, a) => State(self).BaseType == TypeFooter);
            Define(Sectioning + "$ViewHolder", "isGhostHeader.()Z", (self, a) => false);
            Define(Sectioning + "$ItemViewHolder", "getPositionInSection.()I", (self, a) => State(self).PositionInSection);
        }

        static List<Section> Sections(object adapter) => sectionIndexes.TryGetValue(adapter, out var sections) ? sections : Rebuild(adapter);

        static List<Section> Rebuild(object adapter)
        {
            var sections = new List<Section>();
            for (int i = 0, count = (int)Call(adapter, "getNumberOfSections", "()I"), position = 0; i < count; i++)
            {
                var s = new Section
                {
                    Position = position,
                    HasHeader = (bool)Call(adapter, "doesSectionHaveHeader", "(I)Z", i),
                    HasFooter = (bool)Call(adapter, "doesSectionHaveFooter", "(I)Z", i),
                    Items = (int)Call(adapter, "getNumberOfItemsInSection", "(I)I", i),
                };
                // A header takes one position here, while the library follows each header with a
                // ghost header row, so every position after a header is one lower than the
                // library's.
                s.Length = (s.HasHeader ? 1 : 0) + s.Items + (s.HasFooter ? 1 : 0);
                position += s.Length;
                sections.Add(s);
            }
            sectionIndexes.AddOrUpdate(adapter, sections);
            return sections;
        }

        static (int Section, int BaseType, int Item) Locate(object adapter, int position)
        {
            var sections = Sections(adapter);
            for (int i = 0; i < sections.Count; i++)
            {
                var s = sections[i];
                var offset = position - s.Position;
                if (offset < 0 || offset >= s.Length)
                    continue;
                if (s.HasHeader && offset == 0)
                    return (i, TypeHeader, -1);
                var item = offset - (s.HasHeader ? 1 : 0);
                return item < s.Items ? (i, TypeItem, item) : (i, TypeFooter, -1);
            }
            throw new IndexOutOfRangeException($"Adapter position {position} is outside the sections' {sections.Sum(s => s.Length)} positions.");
        }

        static int ViewType(object adapter, (int Section, int BaseType, int Item) at) => at.BaseType switch
        {
            TypeHeader => (int)Call(adapter, "getSectionHeaderUserType", "(I)I", at.Section),
            TypeItem => (int)Call(adapter, "getSectionItemUserType", "(II)I", at.Section, at.Item),
            _ => (int)Call(adapter, "getSectionFooterUserType", "(I)I", at.Section),
        } << 8 | at.BaseType;

        static int ItemPosition(object adapter, int section, int item) => Sections(adapter)[section] is var s ? s.Position + (s.HasHeader ? 1 : 0) + item : -1;

        static object Notify(object adapter, string name, params object[] args) => Call(adapter, name, args.Length == 1 ? "(I)V" : "(II)V", args);

        static Holder State(object holder) => holders.TryGetValue(holder, out var state) ? state : new Holder { Section = -1, PositionInSection = -1 };
    }
}
