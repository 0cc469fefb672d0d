/*
 * Links and unlinks headbands as master/slave pairs by sending slavesManager commands through
 * Handler's commander. The first payload value selects the action: 204 plus a slave uid to link,
 * 51 to forget a slave, 28 to turn a band into a slave and 227 to turn it into a master. Link
 * state lives in each HeadBand's slave, slaveUid and master fields and changes only on an OK
 * reply, while onMasterSlaveUpdate events fire on every reply. SetSlaveToMasterByID composes the
 * other methods, wrapped in a loading panel that hides half a second after the final reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static LowLevel.Translator;

public class MasterSlaveHandler : MonoBehaviour
{
    public static MasterSlaveHandler instance;
    private ICommander commander;

    private void Awake()
    {
        if (instance != null) Destroy(instance);
        instance = this;
    }

    void Start()
    {
        commander = Handler.instance.commander;
    }

    void StartLoadBar()
    {
        LoadingPanelManager.instance.Toggle(true);
    }

    void StopLoadBar()
    {
        // The panel hides after the coroutine's delay, not at once.
        StartCoroutine(HideLoadBarDelayed());
    }
    public void UnLinkMasterSlave(HeadBand master, bool shouldLoadBar = true)
    {
        if (master == null) return;
        // Bands without slave options are left untouched.
        if (!master.HaveSlaveOptions) return;
        if (shouldLoadBar) StartLoadBar();   
        HeadBand band = master.slave;
        // The current slave is turned into a master, then the master forgets it. Both commands are
        // sent without waiting on each other, and the load bar hides on the forget reply.
        if (band != null) MakeMaster(band);
        ForgetSlave(master,(msg) =>
        {
            if (shouldLoadBar) StopLoadBar();
        });
    }
    
    
    public void SetSlaveToMasterByID(int slaveID, int masterID)
    {
        // Both bands are looked up by ID, unlike SetSlave, which uses admin ID. A missing band or
        // one without slave options ends the call before the load bar appears.
        if (masterID == slaveID) return;
        var master = HeadbandsAdder.instance.GetHeadbandByID(masterID);
        var slave = HeadbandsAdder.instance.GetHeadbandByID(slaveID);
        if (master != null && slave != null)
        {
            if (!master.HaveSlaveOptions || !slave.HaveSlaveOptions) return;
            StartLoadBar();
            // Если master не свободен ( имеет слейв ) то отлинковать его
            if (master.slaveUid != 0)
            {
                // The nested unlink passes false so it leaves alone the load bar this method
                // opened.
                UnLinkMasterSlave(master, false);
            }
            
            // Если slave не является удаленным сделать его удаленным
            if (slave.type != 30)
            {
                MakeSlave(slave);
            }

            // Если master является удаленным сделать его неудаленным
            if (master.type == 30)
            {
                MakeMaster(master);
            }

            // The preparatory commands above are issued without waiting for their replies, and the
            // load bar hides only on this link reply.
            SetSlaveToMaster(master, slave,(msg) =>
            {
                StopLoadBar();
            });
        }
    }

    public void SetSlaveToMaster(HeadBand master, HeadBand slave, System.Action<Base> callback = null)
    {
        if (slave == null) return;
        List<int> content = new List<int>();

        content.Add(204);
        // The slave uid goes into four bytes, high byte first: uid 0x01020304 gives 204, 1, 2, 3,
        // 4.
        content.Add((byte)(slave.uid >> 24));
        content.Add((byte)(slave.uid >> 16));
        content.Add((byte)(slave.uid >> 8));
        content.Add((byte)(slave.uid));

        Debug.Log($"Set Slave {slave.admin_id} to master {master.admin_id}");
        commander.SetIndividual(master, CommandInfo.slavesManager, content, (msg) =>
        {
            Debug.Log($"Set Slave {slave.admin_id} to master {master.admin_id} {msg}");
            if (msg == Base.OK)
            {
                // Both directions of the link are recorded only on OK.
                master.slaveUid = slave.uid;
                master.slave = slave;
                slave.master = master;
            }

            master.onMasterSlaveUpdate?.Invoke();
            slave.onMasterSlaveUpdate?.Invoke();
            callback?.Invoke(msg);
        });
    }
    public void SetSlave(HeadBand band, int slaveID)
    {
        HeadBand slave = HeadbandsAdder.instance.GetHeadbandByAdminID(slaveID);
        // If the admin-ID lookup gives null, SetSlaveToMaster sends nothing.
        SetSlaveToMaster(band, slave, null);
    }

    public void ForgetSlave(HeadBand band,System.Action<Base> callback = null)
    {
        if (band == null) return;
        List<int> content = new List<int>();

        content.Add(51);

        Debug.Log($"Forget Slave {band.admin_id}");
        commander.SetIndividual(band, CommandInfo.slavesManager, content, (msg) =>
        {
            Debug.Log($"Forget Slave {band.admin_id} {msg}");
            if (msg == Base.OK)
            {
                // The former slave's back-link is cleared and it is told to refresh before the
                // master's own fields are reset.
                if (band.slave != null)
                {
                    band.slave.master = null;
                    band.slave.onMasterSlaveUpdate?.Invoke();
                }
                band.slave = null;
                band.slaveUid = 0;
            }

            band.onMasterSlaveUpdate?.Invoke();
            callback?.Invoke(msg);
        });
    }

    public void MakeSlave(HeadBand band,System.Action<Base> callback = null)
    {
        if (band == null) return;
        List<int> content = new List<int>();

        content.Add(28);

        Debug.Log($"Make Slave {band.admin_id}");
        commander.SetIndividual(band, CommandInfo.slavesManager, content, (msg) =>
        {
            Debug.Log($"Make Slave {band.admin_id} {msg}");
            if (msg == Base.OK)
            {
                if (band.slave != null)
                {
                    band.slave.master = null;
                    band.slave.onMasterSlaveUpdate?.Invoke();
                }
                // A band turned slave loses its taggers and its place in the game.
                band.DeleteAllTagers();
                band.slave = null;
                band.slaveUid = 0;
                Gameplay.instance.DeletePlayerFromGame(band);
            }

            band.onMasterSlaveUpdate?.Invoke();
            callback?.Invoke(msg);
        });
    }
    public void MakeMaster(HeadBand band,System.Action<Base> callback = null)
    {
        if (band == null) return;
        List<int> content = new List<int>();

        content.Add(227);

        Debug.Log($"Make Master {band.admin_id}");
        commander.SetIndividual(band, CommandInfo.slavesManager, content, (msg) =>
        {
            Debug.Log($"Make Master {band.admin_id} {msg}");
            if (msg == Base.OK)
            {
                if (band.slave != null)
                {
                    band.slave.master = null;
                    band.slave.onMasterSlaveUpdate?.Invoke();
                }
                band.slave = null;
                band.slaveUid = 0;
                // A band turned master has its configuration requested again and is put back into
                // the game.
                Handler.instance.GetHeadBandConf(band);
                Gameplay.instance.PutPlayerToGame(band);
            }

            band.onMasterSlaveUpdate?.Invoke();
            callback?.Invoke(msg);
        });
    }
    /// <summary>
    /// Static, so it needs no instance; StopLoadBar runs it on this component, waiting 0.5 s before
    /// hiding the panel.
    /// </summary>
    internal static System.Collections.IEnumerator HideLoadBarDelayed()
    {
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Stop Load Bar");
        LoadingPanelManager.instance.Toggle(false);
    }
}
