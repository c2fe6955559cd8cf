namespace ZenmeNia
{
    /// <summary>
    /// A dress item as a scene offers it to the role, linked to the catalogue item it stands for.
    /// </summary>
    public class TallenorRoleDressItemHolder
    {
        public TallenorRoleDressItemHolder(TallenorDressItemHolder linkedDressItemHolder)
        {
            LinkedDressItemHolder = linkedDressItemHolder;
        }

        public TallenorDressItemHolder LinkedDressItemHolder { get; private set; }

        public string id => LinkedDressItemHolder.id;

        public int price => LinkedDressItemHolder.price;

        public TallenorLockType lockType => LinkedDressItemHolder.lockType;
    }
}
