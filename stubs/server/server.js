// Stand-in for the game's socket.io server (the real one can't be had). It answers the requests of
// the client in the shapes its handlers read: accounts keyed by token, game settings, matchmaking that
// seats players as they come and starts a full room, turns passed in order (again after a six, a kill
// or a token home), dice and moves relayed, auto-play on time-out, winners and the game result, friend
// rooms by numeric code, buddies, chat, gifts and coin balances. Receipts are never valid. Everything
// is kept in memory. Start: node server.js [port] (or PORT); it listens on 127.0.0.1 only.
'use strict';
const http = require('http');
const { Server } = require('socket.io');

const port = Number(process.argv[2] || process.env.PORT || 3000);
const TURN_SECONDS = Number(process.env.TURN_SECONDS || 20);
const LATEST_APP_VERSION = process.env.LATEST_APP_VERSION || '1.0';
const SAFE_SQUARES = [0, 8, 13, 21, 26, 34, 39, 47];
const STAKES = [50, 100, 500, 1000];
const GIFT_COINS = 10;
const BOOSTERS_PER_GAME = 3;
const BOOSTERS = [{ booster_id: 0, booster_val: 2 }, { booster_id: 1, booster_val: 2 }, { booster_id: 2, booster_val: 3 }, { booster_id: 3, booster_val: 3 }, { booster_id: 4, booster_val: 5 }];
const PRODUCTS = {
  ludo_inapp_coin: [{ product_name: 'coins_1000', product_price: '0.99', product_value: '1000', product_display_value: '1,000', best_offer_available: false },
    { product_name: 'coins_5000', product_price: '3.99', product_value: '5000', product_display_value: '5,000', best_offer_available: true }],
  ludo_inapp_diamond: [{ product_name: 'diamonds_50', product_price: '0.99', product_value: '50', product_display_value: '50', best_offer_available: false }],
};

const users = new Map();      // user_id -> account
const tokens = new Map();     // auth_token -> user_id
const rooms = new Map();      // room id -> room
let nextId = 1;
const newId = (prefix) => prefix + (nextId++) + Math.random().toString(36).slice(2, 8);

const server = http.createServer();
const io = new Server(server);

// ---------- accounts ----------
function makeUser(userId, name, loginType, dpId) {
  const user = {
    user_id: userId, user_name: name, login_type: loginType, user_dp_id: dpId || 0, user_coin: 1000, user_diamond: 20,
    total_gameplay: 0, win_game: 0, win_2play_game: 0, win_4play_game: 0, user_level: 1, app_version: '1.0',
    display_userid: String(100000 + users.size + 1), referral_code: 'REF' + (1000 + users.size + 1), referred: false,
    fb_friends: [], buddies: new Set(), status: 0, bonus_claimed_on: '', referral_count: 0, pending_reward: 0,
  };
  users.set(userId, user);
  return user;
}
function newToken(user) { const t = newId('tok'); tokens.set(t, user.user_id); return t; }
const socketsOf = (userId) => [...io.sockets.sockets.values()].filter((s) => s.data.userId === userId);
const toUser = (userId, event, data) => socketsOf(userId).forEach((s) => s.emit(event, data));
const isOnline = (userId) => socketsOf(userId).length > 0;
const userFields = (u) => ({
  user_id: u.user_id, user_name: encodeURIComponent(u.user_name), user_level: String(u.user_level), user_coin: String(u.user_coin),
  total_gameplay: String(u.total_gameplay), win_game: String(u.win_game), win_2play_game: String(u.win_2play_game),
  win_4play_game: String(u.win_4play_game), login_type: u.login_type, app_version: u.app_version, user_dp_id: u.user_dp_id,
});
const friendFields = (u) => ({
  user_id: u.user_id, user_name: encodeURIComponent(u.user_name), user_coin: String(u.user_coin), isonline: isOnline(u.user_id),
  current_screen_status: String(u.status), user_dp_id: u.user_dp_id, total_gameplay: String(u.total_gameplay), win_game: String(u.win_game),
});
const fbFriendsOf = (u) => u.fb_friends.filter((id) => users.has(id)).map((id) => users.get(id));
const buddiesOf = (u) => [...u.buddies].filter((id) => users.has(id)).map((id) => users.get(id));
function tellFriendsOfStatus(u) {
  for (const other of users.values()) {
    if (other.fb_friends.includes(u.user_id)) toUser(other.user_id, 'fbfriend_statuschange', { ...friendFields(u), isallow_notification: true });
    if (other.buddies.has(u.user_id)) toUser(other.user_id, 'gamebuddy_statuschange', { ...friendFields(u), isallow_notification: true });
  }
}
function gameSetting() {
  return {
    undermaintenance: false, support_email: 'support@example.test', privacypolicy_url: 'https://example.test/privacy',
    game_modes: [{ game_mode_id: 0, is_enable: true }, { game_mode_id: 1, is_enable: true }], video_rewards_amount: 50,
    bet_win_value_2player: 1.8, bet_win_value_4player: 3.6, referral_sender_coin_amount: 100, referral_receiver_coin_amount: 50,
    roomcoin_entrylist: STAKES, friend_roomcoin_entry_list: STAKES, room_chat_msg_list: ['Hello!', 'Well played!', 'Hurry up!', 'Good luck!'],
    isshow_share_referral: true, share_referral_desc: 'Share the game on Facebook and earn 100 coins.',
  };
}
const today = () => new Date().toISOString().slice(0, 10);
const rewardsOf = (u, coins, message) => ({ status: true, message, reward_coins: String(coins), reward_diamond: '0', user_coin: String(u.user_coin), user_diamond: String(u.user_diamond), iscoin_diamond_flag: 1 });
function sendPendingReward(u) {
  if (!u.pending_reward || !isOnline(u.user_id)) return;
  toUser(u.user_id, 'response_rewards', rewardsOf(u, u.pending_reward, 'A friend joined with your referral code.'));
  u.pending_reward = 0;
}

// ---------- rules ----------
const seatOf = (room, peer) => (room.size === 2 ? peer * 2 : peer);
function globalSquare(room, peer, index) {
  const seat = seatOf(room, peer);
  if (index === -2) return (13 * seat + 51) % 52;
  if (index < 0) return -1;
  if (index <= 50) return (13 * seat + index) % 52;
  return 100 + seat * 10 + index;
}
function destination(room, player, index, dice) {
  if (index === -1) return dice === 6 ? 0 : null;
  let to = index === -2 ? dice - 1 : index + dice;
  if (room.game_mode === 1 && !player.killed && to >= 51 && index !== -2) to = to === 51 ? -2 : dice - (51 - index) - 1;
  return to <= 56 ? to : null;
}
const movable = (room, player, dice) => player.tokens.map((pos, id) => ({ id, to: pos === 56 ? null : destination(room, player, pos, dice) })).filter((m) => m.to !== null);
const finished = (room, player) => (room.game_mode === 1 ? player.tokens.includes(56) : player.tokens.every((t) => t === 56));
const playing = (room) => room.players.filter((p) => p.status === 0);

// ---------- rooms ----------
function newRoom(size, coin, mode, friend) {
  const room = { _id: newId('room'), size, coin, game_mode: mode, friend, players: [], seats: [null, null, null, null], started: false,
    ended: false, turn: -1, dice: 0, rolled: false, timer: null, winners: [], result: null, room_code: '', host: 0 };
  rooms.set(room._id, room);
  return room;
}
function newPlayer(user, color) {
  return { user_id: user.user_id, status: 0, tokens: [-1, -1, -1, -1], killed: false, auto: false, color: color || 0, boosters: 0 };
}
const roomUserData = (room) => room.players.map((p) => ({ ...userFields(users.get(p.user_id)), player_status: p.status, is_anytoken_killed: p.killed, user_token_color: p.color }));
function prizes(room) {
  const setting = gameSetting();
  return room.size === 2 ? [Math.floor(room.coin * setting.bet_win_value_2player), 0] : [Math.floor(room.coin * setting.bet_win_value_4player), Math.floor(room.coin * 1.2), 0, 0].slice(0, room.size);
}
function roomInfo(room, fromPrevious) {
  return { room_entry_coin: room.coin, winnner_coin_info: prizes(room), gift_coin_amount: String(GIFT_COINS), booster_pergame: BOOSTERS_PER_GAME,
    isfrom_previousroom: !!fromPrevious, booster_list: BOOSTERS };
}
function joinSocketsToRoom(room) { room.players.forEach((p) => socketsOf(p.user_id).forEach((s) => s.join(room._id))); }
function emitRoom(room, event, data, exceptUserId) {
  room.players.forEach((p) => { if (p.user_id !== exceptUserId && p.status !== 1) toUser(p.user_id, event, data); });
}
function takeStakes(room) { room.players.forEach((p) => { users.get(p.user_id).user_coin -= room.coin; }); }

function startGame(room, friendStart) {
  room.started = true;
  room.size = room.players.length;
  if (friendStart) emitRoom(room, 'friend_game_started', { room_id: room._id, room_size: room.size, room_coin: room.coin, userdata: roomUserData(room) });
  takeStakes(room);
  room.players.forEach((p) => { const u = users.get(p.user_id); u.total_gameplay++; u.status = 3; });
  emitRoom(room, 'room_info', roomInfo(room));
  if (!friendStart) emitRoom(room, 'game_start', {});
  setTimeout(() => giveTurn(room, 0), 300);
}

function giveTurn(room, peer) {
  if (room.ended) return;
  clearTimeout(room.timer);
  room.turn = peer; room.dice = 0; room.rolled = false;
  emitRoom(room, 'current_turn', { current_turn_peer_id: peer });
  const player = room.players[peer];
  room.turnStarted = Date.now();
  room.timer = setTimeout(() => timeOut(room, peer), (player.auto ? 1 : TURN_SECONDS) * 1000);
}
function nextTurn(room, again) {
  if (room.ended) return;
  const current = room.players[room.turn];
  if (again && current && current.status === 0) { giveTurn(room, room.turn); return; }
  for (let i = 1; i <= room.players.length; i++) {
    const peer = (room.turn + i) % room.players.length;
    if (room.players[peer].status === 0) { giveTurn(room, peer); return; }
  }
}
function timeOut(room, peer) {
  if (room.ended || room.turn !== peer) return;
  const player = room.players[peer];
  if (!player.auto) {
    player.auto = true;
    toUser(player.user_id, 'stop_user_action', {});
    toUser(player.user_id, 'response_change_automove', { is_automove: true, peer_id: peer });
  }
  autoPlay(room, peer);
}
function autoPlay(room, peer) {
  const player = room.players[peer];
  if (!room.rolled) {
    roll(room, peer, 1 + Math.floor(Math.random() * 6), true);
    if (room.turn !== peer || room.ended) return;
  }
  setTimeout(() => {
    if (room.turn !== peer || room.ended) return;
    const moves = movable(room, player, room.dice);
    if (moves.length) move(room, peer, moves[0].id, moves[0].to, true);
  }, 1000);
}
function roll(room, peer, dice, auto) {
  room.dice = dice; room.rolled = true;
  emitRoom(room, 'receive_dice', { peer_id: peer, dice_value: dice, is_auto_send: !!auto });
  if (movable(room, room.players[peer], dice).length === 0) {
    clearTimeout(room.timer);
    setTimeout(() => nextTurn(room, dice === 6), 1200);
  }
}
function move(room, peer, tokenId, to, auto) {
  clearTimeout(room.timer);
  const player = room.players[peer];
  player.tokens[tokenId] = to;
  emitRoom(room, 'receive_token_move', { peer_id: peer, token_id: tokenId, token_local_position: to, dice_value: room.dice, is_auto_send: !!auto });
  let killed = false;
  const square = globalSquare(room, peer, to);
  if (square >= 0 && square < 52 && !SAFE_SQUARES.includes(square)) {
    room.players.forEach((other, otherPeer) => {
      if (otherPeer === peer || other.status !== 0) return;
      other.tokens.forEach((pos, t) => { if (globalSquare(room, otherPeer, pos) === square) { other.tokens[t] = -1; killed = true; } });
    });
  }
  if (killed) player.killed = true;
  const delay = 400 + 200 * Math.max(1, room.dice);
  if (finished(room, player)) { setTimeout(() => playerWins(room, peer), delay); return; }
  setTimeout(() => nextTurn(room, room.dice === 6 || killed || to === 56), delay);
}
function winnerEntry(room, peer, rank) {
  const u = users.get(room.players[peer].user_id);
  return { peer_id: peer, player_rank: rank, user_id: u.user_id, user_name: encodeURIComponent(u.user_name), winning_coin: String(prizes(room)[rank - 1] || 0), user_dp_id: u.user_dp_id };
}
function playerWins(room, peer) {
  const player = room.players[peer];
  player.status = 2;
  const rank = room.winners.length + 1;
  const u = users.get(player.user_id);
  u.user_coin += prizes(room)[rank - 1] || 0;
  if (rank === 1) { u.win_game++; if (room.size === 2) u.win_2play_game++; else u.win_4play_game++; }
  room.winners.push(winnerEntry(room, peer, rank));
  emitRoom(room, 'win_game', { status: true, winner_list: room.winners });
  checkGameOver(room, room.turn === peer ? peer : room.turn);
}
function checkGameOver(room, fromPeer) {
  const left = playing(room);
  if (left.length === 1 && room.winners.length === 0) {
    // Everyone else left: the last player in the room wins.
    playerWins(room, room.players.indexOf(left[0]));
    return;
  }
  if (left.length <= 1) {
    room.ended = true;
    clearTimeout(room.timer);
    const list = room.winners.slice();
    left.forEach((p) => list.push(winnerEntry(room, room.players.indexOf(p), list.length + 1)));
    room.players.forEach((p, peer) => { if (p.status === 1 && !list.some((w) => w.peer_id === peer)) list.push({ ...winnerEntry(room, peer, list.length + 1), winning_coin: '0' }); });
    room.result = list;
    room.players.forEach((p) => { users.get(p.user_id).status = 0; });
    emitRoom(room, 'game_result', { status: true, message: '', game_result_list: list });
    return;
  }
  room.turn = fromPeer;
  if (room.players[room.turn].status !== 0 || room.turn === fromPeer) nextTurn(room, false);
}
const roomOfUser = (userId) => [...rooms.values()].filter((r) => r.players.some((p) => p.user_id === userId) || r.seats.some((s) => s && s.user_id === userId)).pop();
const peerOf = (room, userId) => room.players.findIndex((p) => p.user_id === userId);

// ---------- friend rooms ----------
function friendUserData(room) {
  return room.seats.map((s, i) => (s ? { ...userFields(users.get(s.user_id)), index_id: i, user_token_color: i, player_status: 0 } : {}));
}
function friendRoomJoined(socket, room, index) {
  socket.join(room._id);
  socket.emit('response_match_making_friends', { status: true, message: '', game_mode: room.game_mode, index_id: index });
  socket.emit('friend_current_room_data', { _id: room._id, room_code: room.room_code, game_start_button_indexid: room.host, room_coin: room.coin, userdata: friendUserData(room) });
}
function leaveFriendLobby(room, userId) {
  const index = room.seats.findIndex((s) => s && s.user_id === userId);
  if (index < 0) return;
  room.seats[index] = null;
  if (room.host === index) room.host = Math.max(0, room.seats.findIndex((s) => s));
  room.seats.forEach((s) => { if (s) toUser(s.user_id, 'response_remove_friend_join', { status: true, message: '', index_id: index, game_start_button_indexid: room.host }); });
  if (!room.seats.some((s) => s)) rooms.delete(room._id);
}

io.on('connection', (socket) => {
  const on = (event, handler) => socket.on(event, (arg) => {
    let data = arg;
    if (typeof arg === 'string') { try { data = JSON.parse(arg); } catch (e) { data = {}; } }
    try { handler(data || {}); } catch (e) { console.error(event, e); }
  });
  const me = () => users.get(socket.data.userId);

  on('request_appupdate', (d) => socket.emit('response_appupdate', { status: Number(d.app_version) < Number(LATEST_APP_VERSION), message: 'Please update to the latest version.' }));
  on('request_purchase_products', () => socket.emit('response_purchase_products', { status: true, message: '', ...PRODUCTS }));
  on('add_guestuser', (d) => {
    const user = makeUser(newId('guest'), 'Guest' + (users.size + 1), 'Guest', d.user_dp_id);
    socket.emit('auth_token', { auth_token: newToken(user), login_type: 'Guest' });
  });
  on('add_facebookuser', (d) => {
    const user = users.get(d.user_id) || makeUser(d.user_id, d.user_name || 'Facebook user', 'Facebook', 0);
    socket.emit('auth_token', { auth_token: newToken(user), login_type: 'Facebook' });
  });
  on('get_userdata', (d) => {
    const userId = tokens.get(d.auth_token);
    if (!userId) { socket.emit('user_data', { status: false, message: 'Your session has expired. Please log in again.' }); return; }
    socketsOf(userId).filter((s) => s.id !== socket.id).forEach((s) => { s.emit('session_expired', { message: 'You have logged in on another device.' }); s.data.userId = null; });
    socket.data.userId = userId;
    const u = me();
    if (d.app_version) u.app_version = d.app_version;
    socket.emit('user_data', { status: true, message: '', data: { ...userFields(u), user_name: encodeURIComponent(u.user_name), user_coin: String(u.user_coin),
      user_diamond: String(u.user_diamond), display_userid: u.display_userid, referral_code: u.referral_code, isshow_referral: !u.referred, is_check_previous_room: true } });
    socket.emit('game_setting', gameSetting());
    if (u.bonus_claimed_on !== today()) socket.emit('daily_bonus_founded', {});
    socket.emit('receive_gamebuddylist', buddiesOf(u).map(friendFields));
    sendPendingReward(u);
    const room = roomOfUser(u.user_id);
    if (room) socket.join(room._id);
    tellFriendsOfStatus(u);
  });
  on('request_update_userdata', (d) => {
    const u = users.get(d.user_id);
    if (!u || !String(d.user_name || '').trim()) { socket.emit('response_update_userdata', { status: false, message: 'The name can not be empty.' }); return; }
    u.user_name = d.user_name; u.user_dp_id = d.user_dp_id;
    socket.emit('response_update_userdata', { status: true, message: '', data: { user_name: encodeURIComponent(u.user_name), user_dp_id: u.user_dp_id } });
  });
  on('request_dailybonus_claim', (d) => {
    const u = users.get(d.user_id);
    if (!u || u.bonus_claimed_on === today()) { socket.emit('response_dailybonus_claim', { status: false, message: 'The daily bonus is already claimed.' }); return; }
    u.bonus_claimed_on = today(); u.user_coin += 100; u.user_diamond += 1;
    socket.emit('response_dailybonus_claim', { status: true, message: '', daily_bonus_coin: '100', daily_bonus_diamond: '1', user_coin: String(u.user_coin), user_diamond: String(u.user_diamond) });
  });
  on('request_referral', (d) => {
    const u = users.get(d.user_id);
    const sender = [...users.values()].find((x) => x.referral_code === d.referral_code);
    if (!u || !sender || sender === u || u.referred) { socket.emit('response_referral', { status: false, message: 'This referral code is not valid.' }); return; }
    const setting = gameSetting();
    const bonus = setting.referral_receiver_coin_amount;
    u.referred = true; u.user_coin += bonus; sender.user_coin += setting.referral_sender_coin_amount; sender.referral_count++;
    socket.emit('response_referral', { status: true, message: 'You got ' + bonus + ' coins.', ref_type: 0, new_referral_count: String(sender.referral_count),
      receiver_referral_baseamount: String(bonus), receiver_referral_totalamount: String(bonus), user_coin: String(u.user_coin) });
    sender.pending_reward += setting.referral_sender_coin_amount;
    sendPendingReward(sender);
  });
  on('request_share_refer', (d) => {
    const u = users.get(d.user_id);
    if (!u) return;
    u.user_coin += 100;
    socket.emit('response_rewards', rewardsOf(u, 100, 'Thanks for sharing!'));
  });
  on('request_video_rewards', (d) => {
    const u = users.get(d.user_id);
    if (!u) return;
    const amount = Number(d.coin_value) || 0;
    u.user_coin += amount;
    socket.emit('response_video_rewards', { status: true, message: 'You earned ' + amount + ' coins.', rewards_coin: String(amount), user_coin: String(u.user_coin) });
  });
  on('request_inapp_verify', () => socket.emit('response_inapp_verify', { status: false, message: 'The purchase receipt could not be validated.', rewards_value: '0', user_coin: String((me() || {}).user_coin || 0), user_diamond: String((me() || {}).user_diamond || 0), diamond_coin_flag: 1 }));
  on('request_inapp_rewards', () => {});
  on('request_current_screenstatus', (d) => { const u = users.get(d.user_id); if (u) { u.status = d.current_status_flag; tellFriendsOfStatus(u); } });
  on('user_logout', (d) => { const userId = tokens.get(d.auth_token); if (userId && socket.data.userId === userId) socket.data.userId = null; if (userId) tellFriendsOfStatus(users.get(userId)); });
  on('app_kill', () => {});
  on('request_leaveroom_onconnect', () => {});
  on('add_fbfriendlist', (d) => {
    const userId = tokens.get(d.auth_token) || socket.data.userId;
    const u = users.get(userId);
    if (!u) return;
    u.fb_friends = d.friendsid_list || [];
    fbFriendsOf(u).forEach((f) => { if (!f.fb_friends.includes(u.user_id)) f.fb_friends.push(u.user_id); });
    socket.emit('receive_fbfriendlist', fbFriendsOf(u).map(friendFields));
  });
  on('request_leaderbourd', () => {
    const list = [...users.values()].sort((a, b) => b.user_coin - a.user_coin).slice(0, 50);
    socket.emit('response_leaderbourd', list.map((u) => ({ user_id: u.user_id, user_name: encodeURIComponent(u.user_name), win_game: String(u.win_game), total_gameplay: String(u.total_gameplay), user_coin: String(u.user_coin), user_dp_id: u.user_dp_id })));
  });

  // random match
  on('request_join', (d) => {
    const u = users.get(d.user_id);
    if (!u) return;
    if (u.user_coin < d.room_coin) { socket.emit('response_match_making', { status: false, message: 'You do not have enough coins for this table.' }); return; }
    let room = [...rooms.values()].find((r) => !r.friend && !r.started && r.size === d.room_size && r.coin === d.room_coin && r.game_mode === d.game_mode && r.players.length < r.size);
    if (!room) room = newRoom(d.room_size, d.room_coin, d.game_mode, false);
    room.players.push(newPlayer(u, d.user_token_color));
    u.status = 1;
    socket.join(room._id);
    socket.emit('response_match_making', { status: true, message: '', current_room_data: { _id: room._id, room_size: room.size, userdata: roomUserData(room) } });
    emitRoom(room, 'setnewuser_inroom', roomUserData(room), u.user_id);
    if (room.players.length === room.size) startGame(room, false);
  });
  on('leave_request_join', (d) => {
    const room = rooms.get(d.room_id);
    if (!room || room.started) return;
    room.players = room.players.filter((p) => p.user_id !== d.user_id);
    if (!room.players.length) rooms.delete(room._id);
  });
  on('send_dice', (d) => {
    const room = rooms.get(d.room_id);
    if (room && room.started && !room.ended && room.turn === d.peer_id && !room.rolled) roll(room, d.peer_id, d.dice_value, false);
  });
  on('send_token_move', (d) => {
    const room = rooms.get(d.room_id);
    if (!room || room.ended || room.turn !== d.peer_id || !room.rolled) return;
    const player = room.players[d.peer_id];
    const legal = movable(room, player, room.dice).find((m) => m.id === d.token_id && m.to === d.token_local_position);
    if (legal) move(room, d.peer_id, d.token_id, d.token_local_position, false);
  });
  on('request_stop_user_action', (d) => { const room = rooms.get(d.room_id); if (room && room.turn === d.peer_id) timeOut(room, d.peer_id); });
  on('request_change_automove', (d) => {
    const room = rooms.get(d.room_id);
    if (!room || !room.players[d.peer_id]) return;
    room.players[d.peer_id].auto = !!d.is_automove;
    socket.emit('response_change_automove', { is_automove: !!d.is_automove, peer_id: d.peer_id });
    // Resumed before the auto roll: the turn starts again with the normal time.
    if (room.turn === d.peer_id && !d.is_automove && !room.rolled) giveTurn(room, d.peer_id);
  });
  on('send_chat', (d) => { const room = rooms.get(d.room_id); if (room) emitRoom(room, 'receive_chat', { peer_id: d.peer_id, chat_message: d.chat_message }, socket.data.userId); });
  on('send_emoji', (d) => { const room = rooms.get(d.room_id); if (room) emitRoom(room, 'receive_emoji', { peer_id: d.peer_id, emoji_id: d.emoji_id }, socket.data.userId); });
  on('request_booster_dice', (d) => {
    const u = users.get(d.user_id);
    const booster = BOOSTERS.find((b) => b.booster_id === d.booster_id);
    if (!u || !booster || u.user_diamond < booster.booster_val) { socket.emit('response_booster_dice', { status: false, message: 'You do not have enough diamonds.', user_diamond: String(u ? u.user_diamond : 0) }); return; }
    u.user_diamond -= booster.booster_val;
    const room = rooms.get(d.room_id);
    if (room && room.players[d.peer_id]) room.players[d.peer_id].boosters++;
    socket.emit('response_booster_dice', { status: true, message: '', user_diamond: String(u.user_diamond) });
  });
  on('send_gift', (d) => {
    const room = rooms.get(d.room_id);
    const u = users.get(d.user_id);
    if (!room || !u) return;
    if (u.user_coin < GIFT_COINS) { socket.emit('response_gift_updatecoin', { status: false, message: 'You do not have enough coins.', peer_id: d.sender_peer_id, user_coin: String(u.user_coin) }); return; }
    u.user_coin -= GIFT_COINS;
    emitRoom(room, 'receive_gift', { sender_peer_id: d.sender_peer_id, receiver_peer_id: d.receiver_peer_id, content_parent_index: d.content_parent_index, content_gift_index: d.content_gift_index });
    emitRoom(room, 'response_gift_updatecoin', { status: true, message: '', peer_id: d.sender_peer_id, user_coin: String(u.user_coin) });
  });
  on('request_leave_game', (d) => {
    const room = rooms.get(d.room_id);
    if (!room || room.ended) return;
    const peer = peerOf(room, d.user_id);
    if (peer < 0 || room.players[peer].status !== 0) return;
    room.players[peer].status = 1;
    socket.leave(room._id);
    users.get(d.user_id).status = 0;
    emitRoom(room, 'response_leave_game', { peer_id: peer }, d.user_id);
    if (playing(room).length <= 1) checkGameOver(room, room.turn);
    else if (room.turn === peer) nextTurn(room, false);
  });
  on('request_win_leave', (d) => { socket.leave(d.room_id); });
  on('request_previous_room', (d) => {
    const room = rooms.get(d.room_id);
    const peer = room ? peerOf(room, d.user_id) : -1;
    const seat = room ? room.seats.findIndex((s) => s && s.user_id === d.user_id) : -1;
    if (!room || (peer < 0 && seat < 0) || (peer >= 0 && room.players[peer].status === 1)) { socket.emit('response_previous_room', { status: false, message: 'The room is not found.' }); return; }
    socket.join(room._id);
    if (room.ended) { socket.emit('response_previous_room', { status: true, message: '', screen_flag: 3, data: room.result }); return; }
    if (!room.started && room.friend) {
      socket.emit('response_previous_room', { status: true, message: '', screen_flag: 2, data: { game_mode: room.game_mode, _id: room._id, room_coin: room.coin,
        room_code: room.room_code, game_start_button_indexid: room.host, userdata: friendUserData(room) } });
      return;
    }
    if (!room.started) {
      socket.emit('response_previous_room', { status: true, message: '', screen_flag: 1, data: { game_mode: room.game_mode, _id: room._id, room_size: room.size, room_coin: room.coin, userdata: roomUserData(room) } });
      return;
    }
    const elapsed = (Date.now() - (room.turnStarted || Date.now())) / 1000;
    socket.emit('response_previous_room', { status: true, message: '', screen_flag: 0, data: { _id: room._id, game_mode: room.game_mode, room_coin: room.coin,
      with_friend: room.friend, room_size: room.size, remain_booster_dicecount: BOOSTERS_PER_GAME - room.players[peer].boosters, userdata: roomUserData(room), tokendata: room.players.map((p) => p.tokens),
      is_automove: room.players[peer].auto, current_turn_peerid: room.turn, current_timer_time: Math.max(0, TURN_SECONDS - elapsed), current_dice_value: room.rolled ? room.dice : 0 } });
    socket.emit('room_info', roomInfo(room, true));
  });

  // friend rooms
  on('friend_create_room', (d) => {
    const u = users.get(d.user_id);
    if (!u) return;
    if (u.user_coin < d.room_coin) { socket.emit('response_match_making_friends', { status: false, message: 'You do not have enough coins for this table.' }); return; }
    const room = newRoom(4, d.room_coin, d.game_mode, true);
    do { room.room_code = String(10000 + Math.floor(Math.random() * 90000)); } while ([...rooms.values()].some((r) => r !== room && r.room_code === room.room_code));
    room.seats[0] = { user_id: u.user_id };
    u.status = 2;
    friendRoomJoined(socket, room, 0);
  });
  on('friend_join_room', (d) => {
    const u = users.get(d.user_id);
    const room = [...rooms.values()].find((r) => r.friend && r.room_code && r.room_code === String(d.room_code || '').trim());
    if (!u) return;
    if (!room || room.started) { socket.emit('response_match_making_friends', { status: false, message: 'No table found with this code.' }); return; }
    if (room.seats.some((s) => s && s.user_id === u.user_id)) { friendRoomJoined(socket, room, room.seats.findIndex((s) => s && s.user_id === u.user_id)); return; }
    const index = room.seats.findIndex((s) => !s);
    if (index < 0) { socket.emit('response_match_making_friends', { status: false, message: 'This table is full.' }); return; }
    if (u.user_coin < room.coin) { socket.emit('response_match_making_friends', { status: false, message: 'You do not have enough coins for this table.' }); return; }
    room.seats[index] = { user_id: u.user_id };
    u.status = 2;
    friendRoomJoined(socket, room, index);
    room.seats.forEach((s, i) => { if (s && i !== index) toUser(s.user_id, 'friend_setnewuser_inroom', { ...userFields(u), index_id: index, user_token_color: index, player_status: 0 }); });
  });
  on('friend_remove_join', (d) => { const room = rooms.get(d.room_id); if (room && !room.started) { leaveFriendLobby(room, d.user_id); socket.leave(room._id); } });
  on('friend_request_game_start', (d) => {
    const room = rooms.get(d.room_id);
    const seated = room ? room.seats.filter((s) => s) : [];
    if (!room || room.started || room.seats[room.host] == null || room.seats[room.host].user_id !== d.user_id || seated.length < 2) {
      socket.emit('startbtn_performed', { status: false, message: 'At least two players are needed to start.' });
      return;
    }
    socket.emit('startbtn_performed', { status: true, message: '' });
    room.players = room.seats.map((s, i) => (s ? newPlayer(users.get(s.user_id), i) : null)).filter((p) => p);
    joinSocketsToRoom(room);
    startGame(room, true);
  });
  on('request_challenge_friend', (d) => {
    const sender = users.get(d.sender_userid);
    toUser(d.receiver_userid, 'challenge_received', { sender_username: d.sender_username, sender_userid: d.sender_userid, room_code: String(d.room_code),
      room_coin: String(d.room_coin), user_dp_id: String(sender ? sender.user_dp_id : 0), game_mode: d.game_mode });
  });

  // buddies and friend chat
  on('send_buddy_request', (d) => toUser(d.receiver_userid, 'receive_buddy_request', { sender_userid: d.sender_userid, sender_username: encodeURIComponent(d.sender_username), sender_peer_id: d.sender_peer_id }));
  on('accept_buddy_request', (d) => {
    const a = users.get(d.user_id), b = users.get(d.request_sender_userid);
    if (!a || !b) return;
    a.buddies.add(b.user_id); b.buddies.add(a.user_id);
    toUser(a.user_id, 'response_newbuddy', { ...friendFields(b), peer_id: d.request_sender_peerid });
    toUser(b.user_id, 'response_newbuddy', { ...friendFields(a), peer_id: d.peer_id });
  });
  on('request_removebuddy', (d) => {
    const a = users.get(d.sender_userid), b = users.get(d.removed_userid);
    if (a) a.buddies.delete(d.removed_userid);
    if (b) b.buddies.delete(d.sender_userid);
    toUser(d.removed_userid, 'response_removebuddy', { removed_userid: d.sender_userid });
  });
  on('send_friend_chat', (d) => toUser(d.receiver_userid, 'receive_friend_chat', { sender_userid: d.sender_userid, sender_username: d.sender_username, message: d.message }));

  socket.on('disconnect', () => { const u = me(); if (u) setTimeout(() => tellFriendsOfStatus(u), 0); });
});

server.listen(port, '127.0.0.1', () => console.log('server stand-in listening on 127.0.0.1:' + port));
