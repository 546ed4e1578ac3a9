/*
 * Serializable item record whose equality and hash use Id and Damage, so two instances with equal
 * fields match as dictionary keys or in Contains.
 */
using System;

namespace DalleMex.FightCore
{
    [Serializable]
    public class ItemData 
    {
        public string Id;
        public int Damage;
        
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ItemData)) {
                return false;
            }

            ItemData p = (ItemData) obj;
            if (Id != p.Id) {
                return false;
            }
            if(this.Damage != p.Damage) {
                return false;
            }
           
            return true;
        }
        
        public override int GetHashCode()
        {
            unchecked {
                // unchecked lets the multiplication by 397 wrap on overflow; a null Id hashes as
                // 0.
                return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ Damage;
            }
        }
    }
}
