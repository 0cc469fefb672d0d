/*
 * Event record types. Each class extends EventLog and, in Create, runs the base Create on the
 * received EventPacket, then unpacks packet.value into typed fields. Create is declared with new,
 * so it hides the base method rather than overriding it, and the extra decoding runs only when
 * called through the derived type.
 */
namespace EventsDRADELOR
{
    public class Bandage_Charge_event : EventLog
    {
        public ushort value;
        public int battaryCharge;
        public int countReloads;
        public int status;
        public byte parityBitWating;
        /// <summary>
        /// Splits value: bits 8 and up are the reload count, bits 4 to 7 the status, and the low 4
        /// bits the charge. For example, 0x1234 gives 18 reloads, status 3 and charge 4.
        /// </summary>
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            // Takes the bits of life from bit 7 upward, truncated to a byte.
            this.parityBitWating = (byte)(packet.life >> 7);
            this.value = packet.value;
            this.countReloads = packet.value >> 8;
            this.status = (packet.value >> 4) & 0xF;
            this.battaryCharge = packet.value & 0xF;
        }
    }

    /// <summary>
    /// Has no Create of its own, so only the base fields are filled.
    /// </summary>
    public class Revive_event : EventLog
    {

    }

    public class Status_Start_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class Status_Pause_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class Status_UpPause_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class Status_StopRound_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class Status_StopGame_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class TakeNewTagger_event : EventLog
    {
        public byte typeWeapon;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            // Only the low 8 bits of value are kept as the weapon type.
            this.typeWeapon = (byte)packet.value;
        }
    }

    public class DropTagger_event : EventLog
    {
        public byte typeWeapon;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            this.typeWeapon = (byte)packet.value;
        }
    }

    public class Hit_event : EventLog
    {
        /// <summary>
        /// Damage lookup table indexed by the low 6 bits of value. Only the first 16 indices have
        /// entries.
        /// </summary>
        private readonly int[] shotDamage = new int[] { 1, 2, 4, 5, 7, 10, 15, 17, 20, 25, 30, 35, 40, 50, 75, 100 };
        public int damage;
        public int teamKiller;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            // The low 6 bits give an index from 0 to 63, and indices 16 and above fall through to
            // damage 0. For example, value 69 (0x45) gives index 5, damage 10 and teamKiller 1.
            int index = packet.value & 0x03F;
            if (index < shotDamage.Length)
            {
                damage = shotDamage[index]; 
            }
            else
            {
                damage = 0;
            }

            // teamKiller holds the rest of value, above the six index bits.
            teamKiller = packet.value >> 6;
            // health is inherited from EventLog. Readings above 999 are reset to 0.
            if (health > 999)
            {
                health = 0;
            }
        }
    }

    public class Granate_event : EventLog
    {
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
        }
    }

    public class RadiationHit_event : EventLog
    {
        public ushort value;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            this.value = packet.value;
        }
    }

    public class Anomaly_event : EventLog
    {
        public ushort value;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            this.value = packet.value;
        }
    }

    public class First_aid_kit_event : EventLog
    {
        public ushort value;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            this.value = packet.value;
        }
    }

    public class Change_team_event : EventLog
    {
        public ushort value;
        public new void Create(EventPacket packet)
        {
            base.Create(packet);
            this.value = packet.value;
        }
    }
}
