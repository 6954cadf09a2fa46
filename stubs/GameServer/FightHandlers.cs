// Stand-in for the game's fight server: what it answers, request by request, with the game's own
// message classes. The bind (FSBindClient3 with the body FSBindClient2 -> FSBindClient3Ok listing
// the fight's players and heroes, loaded, without loading sync), FSGetServerTime (the fight's
// clock), a client's loading progress when it sends one (relayed as FSLoadingProgressNotify; all
// clients at 100 -> FSEnableSetReadyNotify), FSSetReady4 (-> FSSetReady4Ok: the player's heroes,
// the other players' and the server-placed ones, where they stand, the countdown and the fight's
// time). A guild war fight binds with FSGvGBindClient3Ok (the red side is camp 1's guild, the blue
// side camp 2's) and lists its players after the ready. Each in-fight request (move, stop, cast,
// hit, ...) is answered and handed to the fight's other clients as its notify; the stand-in runs no
// fight rule of its own (a hit hurts no one: the clients report no damage), so a fight ends on its
// timer, or when its clients have gone, with the mode's finish notify.
using System;
using System.Collections.Generic;
using NetClient;

namespace GameServer
{
    public class FightHandlers
    {
        /// <summary>The hp a hero enters a fight with: the stand-in keeps no hero stats.</summary>
        public const uint HeroHp = 10000;

        private readonly FightServer server;
        private readonly Settings settings;
        private readonly Dictionary<OutCodes, Action<FightConnection, Packet>> handlers = new Dictionary<OutCodes, Action<FightConnection, Packet>>();

        public FightHandlers(FightServer _server, Settings _settings)
        {
            server = _server;
            settings = _settings;
            handlers[OutCodes.FSBindClient3] = Bind;
            handlers[OutCodes.FSGetServerTime] = GetServerTime;
            handlers[OutCodes.FSSetLoadingProgress] = SetLoadingProgress;
            handlers[OutCodes.FSSetReady4] = SetReady;
            handlers[OutCodes.FSSetMoveIntention] = (c, p) => c.Reply(p, InCodes.FSSetMoveIntentionOk, null);
            handlers[OutCodes.FSSetStopIntention] = (c, p) => c.Reply(p, InCodes.FSSetStopIntentionOk, null);
            handlers[OutCodes.FSMove] = Move;
            handlers[OutCodes.FSStop] = Stop;
            handlers[OutCodes.FSCastSkill] = CastSkill;
            handlers[OutCodes.FSSkillFin] = (c, p) => c.Reply(p, InCodes.OpOk, null);
            handlers[OutCodes.FSSkillMove] = SkillMove;
            handlers[OutCodes.FSSkillRotateTo] = SkillRotateTo;
            handlers[OutCodes.FSSkillRotateStop] = SkillRotateStop;
            handlers[OutCodes.FSSkillHitStop] = (c, p) => c.Reply(p, InCodes.OpOk, null);
            handlers[OutCodes.FSSkillHit] = SkillHit;
            handlers[OutCodes.FSShadowSkillHit] = ShadowSkillHit;
            handlers[OutCodes.FSBulletHit] = BulletHit;
            handlers[OutCodes.FSBulletSummon] = BulletSummon;
            handlers[OutCodes.FSTrapHit] = TrapHit;
            handlers[OutCodes.FSCasterTrapHit] = CasterTrapHit;
            handlers[OutCodes.FSCreateBulletGroundTrap] = (c, p) => c.Reply(p, InCodes.OpOk, null);
            handlers[OutCodes.FSShieldExplosion] = ShieldExplosion;
            handlers[OutCodes.FSSwitchLeader] = SwitchLeader;
            handlers[OutCodes.FSInspire] = Inspire;
        }

        public void Handle(FightConnection _c, Packet _p)
        {
            OutCodes code = (OutCodes)_p.Code;
            Log.Info(string.Format("fight: {0} asks {1}", _c.Who, code));
            lock (server.Gate)
            {
                if (code != OutCodes.FSBindClient3 && _c.Fight == null)
                {
                    _c.Refuse(_p, "not bound to a fight");
                    return;
                }
                Action<FightConnection, Packet> handler;
                if (handlers.TryGetValue(code, out handler))
                {
                    handler(_c, _p);
                    return;
                }
                _c.Refuse(_p, code + " is not served by the stand-in");
            }
        }

        #region Bind, clock, loading, ready
        /// <summary>A client binds to its fight with the fight id, its place and its token; the reply lists the fight's players and their heroes.</summary>
        private void Bind(FightConnection _c, Packet _p)
        {
            FSBindClient2 body = LogicConnection.Unpack<FSBindClient2>(_p);
            Fight fight = body == null ? null : server.Find(body._fight_id);
            FightPlayer player = fight == null ? null : fight.Player(body._player_id);
            if (player == null || !player.Client || player.Token != body._token)
            {
                _c.Refuse(_p, "no such fight or place");
                return;
            }
            if (player.Connection != null && player.Connection != _c)
            {
                player.Connection.Close();
            }
            player.Connection = _c;
            _c.Fight = fight;
            _c.Player = player;
            Log.Info(string.Format("fight: {0} binds to fight {1} as player {2}", player.Name, fight.Id, player.PlayerId));

            if (fight.Mode == EDungeonType.GuildWar5V5)
            {
                _c.Reply(_p, InCodes.FSGvGBindClient3Ok, GvGBind(fight));
                return;
            }
            FSBindClient3Ok ok = new FSBindClient3Ok();
            ok._map_id = fight.MapId;
            ok._ms_left = fight.Started ? (fight.EndMs > fight.Now ? fight.EndMs - fight.Now : 0) : (uint)fight.Seconds * 1000;
            // The fight does not wait on the clients' loading: each gets ready when it has
            // loaded, and the players are listed as loaded (the game's PreLoad waits for its own
            // player's progress to reach 100).
            ok._loading_sync = false;
            ok._enable_reconnect = false;
            ok._take_turns = fight.TakeTurns;
            ok._player_infos = Loading(fight);
            _c.Reply(_p, InCodes.FSBindClient3Ok, ok);
        }

        /// <summary>The fight's players as the bind reply lists them: loaded, with their heroes.</summary>
        private static List<FSPlayerInfoForLoading2> Loading(Fight _fight)
        {
            List<FSPlayerInfoForLoading2> infos = new List<FSPlayerInfoForLoading2>();
            foreach (FightPlayer p in _fight.Players)
            {
                FSPlayerInfoForLoading2 info = new FSPlayerInfoForLoading2();
                info._player_id = p.PlayerId;
                info._camp = p.Camp;
                info._name = p.Name;
                info._level = p.Level;
                info._loading_progress = 100;
                foreach (FSHero3 h in p.Heroes)
                {
                    info._hero_infos.Add(new FSPlayerHeroInfoForLoading { _hero_id = h._hero_id, _level = h._level, _star = h._star, _rank = h._rank, _breach_level = h._breach_level, _power = h._power });
                }
                infos.Add(info);
            }
            return infos;
        }

        /// <summary>Guild war's bind reply: the red side is camp 1's guild, the blue side camp 2's.</summary>
        private static FSGvGBindClient3Ok GvGBind(Fight _fight)
        {
            FightPlayer red = _fight.Players.Find(p => p.Camp == 1);
            FightPlayer blue = _fight.Players.Find(p => p.Camp == 2);
            FSGvGBindClient3Ok ok = new FSGvGBindClient3Ok();
            ok._map_id = _fight.MapId;
            ok._ms_left = _fight.Started ? (_fight.EndMs > _fight.Now ? _fight.EndMs - _fight.Now : 0) : (uint)_fight.Seconds * 1000;
            ok._loading_sync = false;
            ok._enable_reconnect = false;
            ok._take_turns = false;
            if (red != null)
            {
                ok._red_sg_id = red.GuildId;
                ok._red_guild_name = red.GuildName;
                ok._red_guild_icon = red.GuildIcon;
            }
            if (blue != null)
            {
                ok._blue_sg_id = blue.GuildId;
                ok._blue_guild_name = blue.GuildName;
                ok._blue_guild_icon = blue.GuildIcon;
            }
            ok._player_infos = Loading(_fight);
            return ok;
        }

        private void GetServerTime(FightConnection _c, Packet _p)
        {
            _c.Reply(_p, InCodes.FSGetServerTimeOk, new FSGetServerTimeOk { _server_time = _c.Fight.Now });
        }

        /// <summary>A client's loading progress, told to all the fight's clients; once every client has loaded, they may get ready.</summary>
        private void SetLoadingProgress(FightConnection _c, Packet _p)
        {
            FSSetLoadingProgress body = LogicConnection.Unpack<FSSetLoadingProgress>(_p);
            if (body == null)
            {
                _c.Refuse(_p, "no progress");
                return;
            }
            Fight fight = _c.Fight;
            _c.Player.Progress = Math.Min(body._progress, (byte)100);
            _c.Reply(_p, InCodes.OpOk, null);
            FSLoadingProgressNotify progress = new FSLoadingProgressNotify { _player_id = _c.Player.PlayerId, _progress = _c.Player.Progress };
            foreach (FightPlayer p in fight.Players)
            {
                if (p.Connection != null && p.Connection.Open)
                {
                    p.Connection.Notify(InCodes.FSLoadingProgressNotify, progress);
                }
            }
            if (!fight.Players.Exists(p => p.Client && p.Progress < 100))
            {
                foreach (FightPlayer p in fight.Players)
                {
                    if (p.Connection != null && p.Connection.Open)
                    {
                        p.Connection.Notify(InCodes.FSEnableSetReadyNotify, null);
                    }
                }
            }
        }

        /// <summary>
        /// A client is ready: the fight's state as this client sees it. The first ready client
        /// starts the fight's countdown and time.
        /// </summary>
        private void SetReady(FightConnection _c, Packet _p)
        {
            Fight fight = _c.Fight;
            _c.Player.Ready = true;
            if (!fight.Started)
            {
                fight.Started = true;
                fight.BeginMs = fight.Now + Fight.CountdownMs;
                fight.EndMs = fight.BeginMs + (uint)fight.Seconds * 1000;
            }
            uint now = fight.Now;
            FSSetReady4Ok ok = new FSSetReady4Ok();
            ok._ms_left = fight.BeginMs > now ? fight.BeginMs - now : 0;
            ok._time_left = fight.EndMs - Math.Max(now, fight.BeginMs);
            ok._timestamp = now;
            foreach (FightPlayer p in fight.Players)
            {
                FSPlayerInfo3 info = new FSPlayerInfo3 { _player_id = p.PlayerId, _name = p.Name };
                // Taking turns, a client is told all its own heroes (the first leads on the
                // field) and only the hero another player has on the field.
                List<FSHero3> onField = fight.TakeTurns ? p.Heroes.FindAll(h => h._is_leader) : p.Heroes;
                info._heros.AddRange(p == _c.Player ? p.Heroes : onField);
                if (p == _c.Player)
                {
                    ok._my_infos = info;
                }
                else
                {
                    ok._other_player_infos.Add(info);
                }
                for (int i = 0; i < onField.Count; i++)
                {
                    // A player's heroes stand side by side at the player's place.
                    ok._stop_states.Add(new FSStopState { _hero_inst_id = onField[i]._hero_inst_id, _timestamp = now, _x = p.X + 1.5f * i, _z = p.Z, _rot = p.Rot });
                }
            }
            foreach (FSHero h in fight.Npcs)
            {
                ok._npc_heros.Add(h);
                ok._stop_states.Add(new FSStopState { _hero_inst_id = h._hero_inst_id, _timestamp = now, _x = 0f, _z = 0f, _rot = 180f });
            }
            _c.Reply(_p, InCodes.FSSetReady4Ok, ok);
            if (fight.Mode == EDungeonType.GuildWar5V5)
            {
                // Guild war: the players on the field, and the score (none: the stand-in does not judge).
                FSGvGUpdateAllPlayerNotify all = new FSGvGUpdateAllPlayerNotify();
                foreach (FightPlayer p in fight.Players)
                {
                    FSHero3 leader = p.Heroes.Find(h => h._is_leader);
                    all._player_infos.Add(new FSGvGPlayerInfo
                    {
                        _player_id = p.PlayerId,
                        _level = p.Level,
                        _name = p.Name,
                        _hero_inst_id = leader != null ? leader._hero_inst_id : (ushort)0,
                        _hero_id = leader != null ? leader._hero_id : (ushort)0,
                        _online = p.Connection != null && p.Connection.Open,
                        _camp = p.Camp,
                    });
                }
                _c.Notify(InCodes.FSGvGUpdateAllPlayerNotify, all);
                _c.Notify(InCodes.FSGvGUpdateInfoNotify, new FSGvGUpdateInfoNotify());
            }
            if (fight.Mode == EDungeonType.MeleeBattle)
            {
                // Free PvP: the players' standing (no kills or score in a fight the stand-in does not judge).
                _c.Notify(InCodes.FSFreePvPGameInfoNotify, FreePvPInfo(fight));
            }
        }

        private FSFreePvPGameInfoNotify FreePvPInfo(Fight _fight)
        {
            FSFreePvPGameInfoNotify info = new FSFreePvPGameInfoNotify();
            foreach (FightPlayer p in _fight.Players)
            {
                info._player_infos.Add(new FSFreePvPPlayerInfo { _sg_id = ServerNumber, _player_id = p.PlayerId, _name = p.Name });
            }
            return info;
        }

        private uint ServerNumber
        {
            get
            {
                uint id;
                return uint.TryParse(settings.ServerId, out id) ? id : 0;
            }
        }
        #endregion

        #region In the fight: each request answered and handed to the other clients
        private static T Read<T>(FightConnection _c, Packet _p) where T : IProtoBody, new()
        {
            T body = LogicConnection.Unpack<T>(_p);
            if (body == null)
            {
                _c.Refuse(_p, "the request does not read");
            }
            return body;
        }

        /// <summary>Whether the hero is one of this client's own (a client moves and casts only its own heroes).</summary>
        private static bool Owns(FightConnection _c, ushort _inst)
        {
            return _c.Player.Heroes.Exists(h => h._hero_inst_id == _inst);
        }

        private static void Tell(FightConnection _c, InCodes _code, IProtoBody _body)
        {
            List<FightConnection> others = _c.Fight.Others(_c);
            foreach (FightConnection other in others)
            {
                other.Notify(_code, _body);
            }
            if (others.Count > 0)
            {
                Log.Info(string.Format("fight: {0}'s action -> {1} to {2}", _c.Who, _code, string.Join(", ", others.ConvertAll(o => o.Who))));
            }
        }

        private void Move(FightConnection _c, Packet _p)
        {
            FSMove m = Read<FSMove>(_c, _p);
            if (m == null) return;
            if (!Owns(_c, m._hero_inst_id)) { _c.Refuse(_p, "not your hero"); return; }
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSMoveNotify, new FSMoveNotify { _hero_inst_id = m._hero_inst_id, _x = m._x, _z = m._z, _rot = m._rot, _dir = m._dir, _speed = m._speed, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void Stop(FightConnection _c, Packet _p)
        {
            FSStop m = Read<FSStop>(_c, _p);
            if (m == null) return;
            if (!Owns(_c, m._hero_inst_id)) { _c.Refuse(_p, "not your hero"); return; }
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSStopNotify, new FSStopNotify { _hero_inst_id = m._hero_inst_id, _x = m._x, _z = m._z, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        /// <summary>A cast gets its skill instance number; the target's place is where the client saw it.</summary>
        private void CastSkill(FightConnection _c, Packet _p)
        {
            FSCastSkill m = Read<FSCastSkill>(_c, _p);
            if (m == null) return;
            if (!Owns(_c, m._hero_inst_id)) { _c.Refuse(_p, "not your hero"); return; }
            Fight fight = _c.Fight;
            FSCastSkillOk ok = new FSCastSkillOk { _skill_inst_id = fight.NextSkillInst++, _target_hero_x = m._x, _target_hero_z = m._z, _target_hero_rot = m._rot, _send_timestamp = fight.Now };
            _c.Reply(_p, InCodes.FSCastSkillOk, ok);
            Tell(_c, InCodes.FSCastSkillNotify, new FSCastSkillNotify
            {
                _hero_inst_id = m._hero_inst_id,
                _with_target_hero = m._with_target_hero,
                _target_hero_inst_id = m._target_hero_inst_id,
                _target_hero_x = ok._target_hero_x,
                _target_hero_z = ok._target_hero_z,
                _target_hero_rot = ok._target_hero_rot,
                _x = m._x,
                _z = m._z,
                _rot = m._rot,
                _skill_id = m._skill_id,
                _skill_inst_id = ok._skill_inst_id,
                _timestamp = m._timestamp,
                _send_timestamp = fight.Now,
            });
        }

        private void SkillMove(FightConnection _c, Packet _p)
        {
            FSSkillMove m = Read<FSSkillMove>(_c, _p);
            if (m == null) return;
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSSkillMoveNotify, new FSSkillMoveNotify { _hero_inst_id = m._hero_inst_id, _x = m._x, _z = m._z, _rot = m._rot, _dir = m._dir, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void SkillRotateTo(FightConnection _c, Packet _p)
        {
            FSSkillRotateTo m = Read<FSSkillRotateTo>(_c, _p);
            if (m == null) return;
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSSkillRotateToNotify, new FSSkillRotateToNotify { _hero_inst_id = m._hero_inst_id, _to_rot = m._to_rot, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void SkillRotateStop(FightConnection _c, Packet _p)
        {
            FSSkillRotateStop m = Read<FSSkillRotateStop>(_c, _p);
            if (m == null) return;
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSSkillRotateStopNotify, new FSSkillRotateStopNotify { _hero_inst_id = m._hero_inst_id, _rot = m._rot, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        /// <summary>What a hit does to each target: it lands where the client saw the target, and hurts no one.</summary>
        private static FSHitResult Landed(ushort _target, float _x, float _z)
        {
            return new FSHitResult { _target_hero_inst_id = _target, _hit_x = _x, _hit_z = _z };
        }

        private void SkillHit(FightConnection _c, Packet _p)
        {
            FSSkillHit m = Read<FSSkillHit>(_c, _p);
            if (m == null) return;
            List<FSHitResult> results = m._targets.ConvertAll(t => Landed(t._hero_inst_id, t._x, t._z));
            _c.Reply(_p, InCodes.FSSkillHitOk, new FSSkillHitOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSSkillHitNotify, new FSSkillHitNotify { _hero_inst_id = m._hero_inst_id, _hit_results = results, _client_data = m._client_data, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void ShadowSkillHit(FightConnection _c, Packet _p)
        {
            FSShadowSkillHit m = Read<FSShadowSkillHit>(_c, _p);
            if (m == null) return;
            List<FSShadowHitResult> results = m._targets.ConvertAll(t => new FSShadowHitResult { _target_hero_inst_id = t._hero_inst_id, _hit_x = t._x, _hit_z = t._z });
            _c.Reply(_p, InCodes.FSShadowSkillHitOk, new FSShadowSkillHitOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSShadowSkillHitNotify, new FSShadowSkillHitNotify { _hero_inst_id = m._hero_inst_id, _shadow_idx = m._shadow_idx, _hit_id = m._hit_id, _hit_results = results, _send_timestamp = _c.Fight.Now });
        }

        private void BulletHit(FightConnection _c, Packet _p)
        {
            FSBulletHit m = Read<FSBulletHit>(_c, _p);
            if (m == null) return;
            List<FSHitResult> results = m._targets.ConvertAll(t => Landed(t._hero_inst_id, t._x, t._z));
            _c.Reply(_p, InCodes.FSBulletHitOk, new FSBulletHitOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSBulletHitNotify, new FSBulletHitNotify { _hero_inst_id = Leader(_c), _skill_inst_id = m._skill_inst_id, _emit_id = m._emit_id, _hit_results = results, _client_data = m._client_data, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        /// <summary>A bullet's summons: the stand-in places none.</summary>
        private void BulletSummon(FightConnection _c, Packet _p)
        {
            FSBulletSummon m = Read<FSBulletSummon>(_c, _p);
            if (m == null) return;
            _c.Reply(_p, InCodes.FSBulletSummonOk, new FSBulletSummonOk());
        }

        private void TrapHit(FightConnection _c, Packet _p)
        {
            FSTrapHit m = Read<FSTrapHit>(_c, _p);
            if (m == null) return;
            List<FSHitResult> results = m._targets.ConvertAll(t => Landed(t._hero_inst_id, t._x, t._z));
            _c.Reply(_p, InCodes.FSTrapHitOk, new FSTrapHitOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSTrapHitNotify, new FSTrapHitNotify { _hero_inst_id = Leader(_c), _skill_inst_id = m._skill_inst_id, _hit_id = m._hit_id, _hit_results = results, _client_data = m._client_data, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void CasterTrapHit(FightConnection _c, Packet _p)
        {
            FSCasterTrapHit m = Read<FSCasterTrapHit>(_c, _p);
            if (m == null) return;
            List<FSHitResult> results = m._targets.ConvertAll(t => Landed(t._hero_inst_id, t._x, t._z));
            _c.Reply(_p, InCodes.FSTrapHitOk, new FSTrapHitOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSTrapHitNotify, new FSTrapHitNotify { _hero_inst_id = Leader(_c), _skill_inst_id = m._skill_inst_id, _hit_id = m._hit_id, _hit_results = results, _client_data = m._client_data, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        private void ShieldExplosion(FightConnection _c, Packet _p)
        {
            FSShieldExplosion m = Read<FSShieldExplosion>(_c, _p);
            if (m == null) return;
            List<FSHitResult> results = m._targets.ConvertAll(t => Landed(t._hero_inst_id, t._x, t._z));
            _c.Reply(_p, InCodes.FSShieldExplosionOk, new FSShieldExplosionOk { _hit_results = results, _send_timestamp = _c.Fight.Now });
            Tell(_c, InCodes.FSShieldExplosionNotify, new FSShieldExplosionNotify { _hero_inst_id = m._hero_inst_id, _hit_results = results, _timestamp = m._timestamp, _send_timestamp = _c.Fight.Now });
        }

        /// <summary>Another of the client's heroes leads.</summary>
        private void SwitchLeader(FightConnection _c, Packet _p)
        {
            FSSwitchLeader m = Read<FSSwitchLeader>(_c, _p);
            if (m == null) return;
            if (!Owns(_c, m._hero_inst_id)) { _c.Refuse(_p, "not your hero"); return; }
            foreach (FSHero3 h in _c.Player.Heroes)
            {
                h._is_leader = h._hero_inst_id == m._hero_inst_id;
            }
            _c.Reply(_p, InCodes.OpOk, null);
            Tell(_c, InCodes.FSSwitchLeaderNotify, new FSSwitchLeaderNotify { _hero_inst_id = m._hero_inst_id });
        }

        /// <summary>World boss: the players' inspirations, counted for the fight and told to all its clients.</summary>
        private void Inspire(FightConnection _c, Packet _p)
        {
            Fight fight = _c.Fight;
            if (fight.Mode != EDungeonType.WorldBoss)
            {
                _c.Refuse(_p, "no inspiration in this fight");
                return;
            }
            fight.Inspirations++;
            _c.Reply(_p, InCodes.OpOk, null);
            FSWorldBossGameInfoNotify info = new FSWorldBossGameInfoNotify { _inspire_times = (byte)Math.Min(fight.Inspirations, 255) };
            foreach (FightPlayer p in fight.Players)
            {
                if (p.Connection != null && p.Connection.Open)
                {
                    p.Connection.Notify(InCodes.FSWorldBossGameInfoNotify, info);
                }
            }
        }

        private static ushort Leader(FightConnection _c)
        {
            FSHero3 leader = _c.Player.Heroes.Find(h => h._is_leader);
            return leader != null ? leader._hero_inst_id : (ushort)0;
        }
        #endregion

        #region The end
        /// <summary>The mode's finish notify to each of the fight's clients.</summary>
        public void SendFinish(Fight _fight)
        {
            foreach (FightPlayer p in _fight.Players)
            {
                if (p.Connection == null || !p.Connection.Open)
                {
                    continue;
                }
                switch (_fight.Mode)
                {
                    case EDungeonType.WorldBoss:
                        {
                            FSWorldBossFinishFightNotify finish = new FSWorldBossFinishFightNotify();
                            foreach (FSHero3 h in p.Heroes)
                            {
                                finish._hero_stats.Add(new FSWorldBossPlayerHeroStat { _hero_id = h._hero_id, _level = h._level, _star = h._star, _rank = h._rank, _breach_level = h._breach_level, _hurt = 0 });
                            }
                            p.Connection.Notify(InCodes.FSWorldBossFinishFightNotify, finish);
                        }
                        break;
                    case EDungeonType.GuildWar5V5:
                        {
                            FSGvGBindClient3Ok sides = GvGBind(_fight);
                            // A side that met no one wins; two sides are not judged.
                            bool won = !_fight.Players.Exists(q => q.Camp != p.Camp);
                            FSGvGFinishFightNotify finish = new FSGvGFinishFightNotify
                            {
                                _win = won,
                                _red_sg_id = sides._red_sg_id,
                                _blue_sg_id = sides._blue_sg_id,
                                _red_guild_name = sides._red_guild_name,
                                _blue_guild_name = sides._blue_guild_name,
                                _red_guild_icon = sides._red_guild_icon,
                                _blue_guild_icon = sides._blue_guild_icon,
                            };
                            foreach (FightPlayer q in _fight.Players)
                            {
                                finish._player_stats.Add(new FSGvGPlayerStat { _player_name = q.Name, _red_team = q.Camp == 1 });
                            }
                            // The best player the client shows is the first of the winning side (no
                            // one has scored; not won, the other side): its leader's hero.
                            FightPlayer best = _fight.Players.Find(q => (q.Camp == p.Camp) == won);
                            FSHero3 bestHero = best != null ? best.Heroes.Find(h => h._is_leader) : null;
                            finish._mvp_hero_id = bestHero != null ? bestHero._hero_id : (ushort)0;
                            p.Connection.Notify(InCodes.FSGvGFinishFightNotify, finish);
                        }
                        break;
                    case EDungeonType.MeleeBattle:
                        {
                            FSFreePvPFinishFightNotify finish = new FSFreePvPFinishFightNotify();
                            foreach (FightPlayer q in _fight.Players)
                            {
                                finish._player_stats.Add(new FSFreePvPPlayerStat
                                {
                                    _sg_id = ServerNumber,
                                    _player_id = q.Role != null ? q.Role.PlayerId : 0,
                                    _player_id_in_fight = q.PlayerId,
                                    _hero_id = q.Heroes.Count > 0 ? q.Heroes[0]._hero_id : (ushort)0,
                                    _name = q.Name,
                                    _activity = true,
                                });
                            }
                            p.Connection.Notify(InCodes.FSFreePvPFinishFightNotify, finish);
                        }
                        break;
                    default:
                        // No one wins a fight that ends on its timer.
                        p.Connection.Notify(InCodes.FSFinishFightNotify, new FSFinishFightNotify { _win = false });
                        break;
                }
            }
        }
        #endregion
    }
}
