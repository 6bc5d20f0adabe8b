// Stands in for the browser side of the maker's IxlaLix.WebStorages package: document.cookie access.
export function getCookies() {
    return document.cookie;
}

export function setCookie(cookie) {
    document.cookie = cookie;
}

// A cookie goes only when expired with its own domain and path, so expire it for this host and each
// parent domain as well as for no domain.
export function removeCookie(name) {
    const labels = location.hostname.split('.');
    for (let i = 0; i <= labels.length; i++) {
        const domain = i < labels.length ? `; domain=${labels.slice(i).join('.')}` : '';
        document.cookie = `${name}=; path=/; expires=Thu, 01 Jan 1970 00:00:00 GMT${domain}`;
    }
}
